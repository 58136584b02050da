/*
 * Abstract contract for the navigation states, each kept as one shared instance in a static field
 * and handed to PushState or ResetState. Every action takes the navigation manager as an argument,
 * so the states keep no navigation data of their own and the manager's stacks hold the whole
 * position. The current state decides how a user action or push message changes the pages.
 */
using VallaRen.Models;
using System.Threading.Tasks;

namespace Extensions.State
{
    public abstract class MenuStateBase
    {
        /// <summary>
        /// These instances are built once, when MenuStateBase is first used, and each fetches its
        /// own logger through MenuState's field initializer at that moment.
        /// </summary>
        public static readonly MenuStateBase StartupMenuState = new StartupMenuState();
        public static readonly MenuStateBase LoginMenuState = new LoginMenuState();
        public static readonly MenuStateBase AboutMenuState = new AboutMenuState();
        public static readonly MenuStateBase RegistrationMenuState = new RegistrationMenuState();
        public static readonly MenuStateBase ForgotPasswordMenuState = new ForgotPasswordMenuState();
        public static readonly MenuStateBase AlertListMenuState = new AlertListMenuState();
        public static readonly MenuStateBase AlertDetailMenuState = new AlertDetailMenuState();
        public static readonly MenuStateBase PushMessageStartupMenuState = new PushMessageStartupMenuState();
        public static readonly MenuStateBase PushMessageLoginMenuState = new PushMessageLoginMenuState();
        public static readonly MenuStateBase LoadingPageMenuState = new LoadingPageMenuState();
        /// <summary>
        /// Only derived classes can call this constructor.
        /// </summary>
        protected MenuStateBase() { }
        public abstract bool IsMenuEnabled(INavigationManager navigationManager);
        public abstract void PerformLogin(INavigationManager navigationManager);
        public abstract void PerformLogout(INavigationManager navigationManager);
        public abstract void PerformPasswordReset(INavigationManager navigationManager);
        public abstract void PerformRegistration(INavigationManager navigationManager);
        public abstract void PresentAbout(INavigationManager navigationManager);
        public abstract void PresentAlertDetail(INavigationManager navigationManager, AlertMessage alertDetail);
        public abstract void PresentAlertList(INavigationManager navigationManager);
        public abstract void PresentForgotPassword(INavigationManager navigationManager);
        public abstract void PresentLogin(INavigationManager navigationManager);
        public abstract void PresentPrevious(INavigationManager navigationManager);
        public abstract void PresentRegistration(INavigationManager navigationManager);
        /// <summary>
        /// The batch id identifies the pushed message; a state may store it, pass it on, or ignore
        /// it.
        /// </summary>
        public abstract void ProcessPushMessage(INavigationManager navigationManager, int batchId);
        public abstract Task PresentLoadingPageAsync(INavigationManager navigationManager, string title, System.Func<Task> process);
    }
}
