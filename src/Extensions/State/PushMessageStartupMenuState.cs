/*
 * State that StartupMenuState switches to when a push message arrives at launch. The login page
 * and the login action both take push-aware paths, and later push messages are ignored.
 */
namespace Extensions.State
{
    public class PushMessageStartupMenuState : MenuState
    {
        public override void PresentLogin(INavigationManager navigationManager)
        {
            PresentPushMessageLoginImpl(navigationManager);
        }
        public override void PerformLogin(INavigationManager navigationManager)
        {
            PresentAlertListLoginImpl(navigationManager, navigationManager.GetPushData());
        }
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
        }
    }
}
