/*
 * Login state entered when a push message arrives while logged out. Login rebuilds the stack as
 * login beneath the alert list, and forgot-password and registration push their pages. Further
 * push messages and repeat login-page requests are ignored.
 */
namespace Extensions.State
{
    public class PushMessageLoginMenuState : MenuState
    {
        public override void PresentLogin(INavigationManager navigationManager)
        {
        }
        public override void PerformLogin(INavigationManager navigationManager)
        {
            PerformPushLoginImpl(navigationManager);
        }
        public override void PresentForgotPassword(INavigationManager navigationManager)
        {
            PresentForgotPasswordImpl(navigationManager);
        }
        public override void PresentRegistration(INavigationManager navigationManager)
        {
            PresentRegistrationImpl(navigationManager);
        }
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
        }
    }
}
