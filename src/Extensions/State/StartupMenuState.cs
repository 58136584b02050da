/*
 * First state at launch, before any page is pushed. Login resets the stack to login with the alert
 * list above it, and the login page resets it to login alone.
 */
using VallaRen.Extensions.Log;
using VallaRen.Models;
using VallaRen.Pages;

namespace Extensions.State
{
    public class StartupMenuState : MenuState
    {
        public override void PresentLogin(INavigationManager navigationManager)
        {
            PresentLoginImpl(navigationManager);
        }
        public override void PerformLogin(INavigationManager navigationManager)
        {
            PresentAlertListStartupImpl(navigationManager);
        }
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
            // Only the state changes here: no page is pushed and this code does not store the
            // batch id, so the next login or login-page request takes the push-aware path.
            navigationManager.ResetState(MenuStateBase.PushMessageStartupMenuState);
        }
    }
}
