/*
 * State while the alert list is on top, reached after login. The menu is enabled. Choosing an
 * alert pushes its detail page, and a push message only refreshes the list in place. Going back is
 * not overridden, so it throws from MenuState.
 */
using VallaRen.Models;
using System.Threading.Tasks;

namespace Extensions.State
{
    public class AlertListMenuState : MenuState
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
        public override void PresentAlertDetail(INavigationManager navigationManager, AlertMessage alertDetail)
        {
            PresentAlertDetailAlertListImpl(navigationManager, alertDetail);
        }
        /// <summary>
        /// The list is already showing, so the request is ignored instead of pushing a second list
        /// page.
        /// </summary>
        public override void PresentAlertList(INavigationManager navigationManager)
        {
        }
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
            ProcessAlertListPushMessageImpl(navigationManager, batchId);
        }

        public override async Task PresentLoadingPageAsync(INavigationManager navigationManager, string title, System.Func<Task> process)
        {
            await PresentLoadingPageImplAsync(navigationManager, title, process);
        }
    }
}
