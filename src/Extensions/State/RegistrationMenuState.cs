/*
 * State while the registration page is on top. A finished registration resets to login, and back
 * and login both pop the page. Forgot-password swaps it for the reset page, and About pushes over
 * it. A push message resets to the push login state.
 */
using VallaRen.Models;

namespace Extensions.State
{
    public class RegistrationMenuState : MenuState
    {
        public override void PerformRegistration(INavigationManager navigationManager)
        {
            PerformRegistrationImpl(navigationManager);
        }
        public override void PresentAbout(INavigationManager navigationManager)
        {
            PresentAboutImpl(navigationManager);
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
        /// This page is already on top, so the request does nothing.
        /// </summary>
        public override void PresentRegistration(INavigationManager navigationManager)
        {
        }
        public override void PresentForgotPassword(INavigationManager navigationManager)
        {
            PresentForgotPasswordFromRegistrationImpl(navigationManager);
        }
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
            ProcessLoginPushMessageImpl(navigationManager, batchId);
        }
    }
}
