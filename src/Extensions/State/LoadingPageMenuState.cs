/*
 * State under the busy page: the menu is disabled and back is ignored, so only the awaiting
 * method's finally block removes it.
 */
namespace Extensions.State
{
    public class LoadingPageMenuState : MenuState
    {
        public override bool IsMenuEnabled(INavigationManager navigationManager)
        {
            return false;
        }

        public override void PresentPrevious(INavigationManager navigationManager)
        {
        }
    }
}
