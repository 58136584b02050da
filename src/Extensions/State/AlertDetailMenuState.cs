/*
 * State while one alert's detail page is shown, which PresentAlertDetailAlertListImpl pushes above
 * the alert list. The menu is enabled. Logout, About and the loading page run the shared MenuState
 * steps. A push message refreshes the list and pops back to it.
 */
using System.Threading.Tasks;

namespace Extensions.State
{
    public class AlertDetailMenuState : MenuState
    {
        public override bool IsMenuEnabled(INavigationManager navigationManager)
        {
            return true;
        }
        public override void PerformLogout(INavigationManager navigationManager)
        {
            PerformLogoutImpl(navigationManager);
        }
        public override void PresentAbout(INavigationManager navigationManager)
        {
            PresentAboutImpl(navigationManager);
        }
        /// <summary>
        /// The alert list is the entry just beneath the detail page, so going to the list is the
        /// same single pop as going back.
        /// </summary>
        public override void PresentAlertList(INavigationManager navigationManager)
        {
            PresentPreviousImpl(navigationManager);
        }
        public override void PresentPrevious(INavigationManager navigationManager)
        {
            PresentPreviousImpl(navigationManager);
        }
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
            ProcessAlertDetailPushMessageImpl(navigationManager, batchId);
        }

        public override async Task PresentLoadingPageAsync(INavigationManager navigationManager, string title, System.Func<Task> process)
        {
            await PresentLoadingPageImplAsync(navigationManager, title, process);
        }
    }
}
