/*
 * State while the password reset page is on top. Back and login both pop it, and a finished reset
 * resets the stack to login alone. Registration swaps this page for the registration page. A push
 * message resets to login in the push login state.
 */
namespace Extensions.State
{
    public class ForgotPasswordMenuState : MenuState
    {
        public override void PerformPasswordReset(INavigationManager navigationManager)
        {
            PerformPasswordResetImpl(navigationManager);
        }
        public override void PresentLogin(INavigationManager navigationManager)
        {
            PresentPreviousImpl(navigationManager);
        }
        public override void PresentPrevious(INavigationManager navigationManager)
        {
            PresentPreviousImpl(navigationManager);
        }
        /// <summary>
        /// This page is already on top, so nothing is pushed.
        /// </summary>
        public override void PresentForgotPassword(INavigationManager navigationManager)
        {
        }
        public override void PresentRegistration(INavigationManager navigationManager)
        {
            PresentRegistrationFromForgotPasswordImpl(navigationManager);
        }
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
            ProcessLoginPushMessageImpl(navigationManager, batchId);
        }
    }
}
