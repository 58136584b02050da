/*
 * State while the About page is shown: going back pops it, a push message goes to the About push
 * handler, and every other action falls to MenuState's defaults.
 */
namespace Extensions.State
{
    public class AboutMenuState : MenuState
    {
        public override void PresentPrevious(INavigationManager navigationManager)
        {
            PresentPreviousImpl(navigationManager);
        }
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
            ProcessAboutPushMessageImpl(navigationManager, batchId);
        }
    }
}
