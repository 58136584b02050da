/*
 * Root state with only the login page on the stack. A successful login leads into the alert list,
 * and forgot-password and registration push their pages. A push message stores its batch id and
 * resets to the push login state.
 */
namespace Extensions.State
{
    public class LoginMenuState : MenuState
    {
        public override void PresentLogin(INavigationManager navigationManager)
        {
        }
        public override void PerformLogin(INavigationManager navigationManager)
        {
            PerformLoginImpl(navigationManager);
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
            ProcessLoginPushMessageImpl(navigationManager, batchId);
        }
    }
}
