/*
 * Holds the default behaviour for every state and the shared navigation steps that the concrete
 * states call. An action a state does not override logs an error and throws. The Impl methods
 * change the navigation manager's page stack and state stack together, pairing push with push, pop
 * with pop and reset with reset, so the top state stays matched to the top page. Each then calls
 * Navigate to show the result. Where RenewToken or UpdateAlertList are used, they run before the
 * pages change.
 */
using VallaRen.Extensions.Log;
using VallaRen.Models;
using VallaRen.Pages;
using VallaRen.ViewModels;
using System;
using System.Threading.Tasks;

namespace Extensions.State
{
    public class MenuState : MenuStateBase
    {
        /// <summary>
        /// Each shared state instance gets its own logger when MenuStateBase builds its static
        /// fields.
        /// </summary>
        private ILogger log = LogManager.GetLogger();

        /// <summary>
        /// The menu stays disabled unless a state overrides this; among the shown states only the
        /// alert list and alert detail states return true.
        /// </summary>
        public override bool IsMenuEnabled(INavigationManager navigationManager)
        {
            return false;
        }
        /// <summary>
        /// This and the actions below throw unless the current state overrides them, so an action
        /// the state does not allow fails with the state's class name in the message.
        /// </summary>
        public override void PerformLogin(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PerformLogout(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PerformPasswordReset(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PerformRegistration(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PresentAbout(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PresentAlertDetail(INavigationManager navigationManager, AlertMessage alertDetail)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PresentAlertList(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PresentForgotPassword(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PresentLogin(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PresentPrevious(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        public override void PresentRegistration(INavigationManager navigationManager)
        {
            log.error("method not implemented");
            throw new NotImplementedException("class is " + this.GetType().Name);
        }
        /// <summary>
        /// This one and the loading-page action throw without naming the class.
        /// </summary>
        public override void ProcessPushMessage(INavigationManager navigationManager, int batchId)
        {
            log.error("method not implemented");
            throw new NotImplementedException();
        }
        /// <summary>
        /// Because the method is async, the exception is stored in the returned Task and surfaces
        /// when that Task is awaited, not when the method is called.
        /// </summary>
        public override async Task PresentLoadingPageAsync(INavigationManager navigationManager, string title, System.Func<Task> process)
        {
            log.error("method not implemented");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Login from the login page: renews the token, empties and then refills the alert list,
        /// and pushes the list page and state above the current entry. For example, a stack of
        /// [login] becomes [login, list].
        /// </summary>
        public void PerformLoginImpl(INavigationManager navigationManager)
        {
            log.trace("changing to logged in state");
            navigationManager.RenewToken();
            navigationManager.ClearAlertList();
            navigationManager.UpdateAlertList();
            navigationManager.PushPage(navigationManager.GetAlertListPage());
            navigationManager.PushState(MenuStateBase.AlertListMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Login from the push login state: rebuilds both stacks as login beneath the alert list.
        /// LoginMenuState replaces PushMessageLoginMenuState at the root, so later actions treat it
        /// as an ordinary login. The alert list is refreshed but not cleared first.
        /// </summary>
        public void PerformPushLoginImpl(INavigationManager navigationManager)
        {
            log.trace("changing to logged in state during push message startup");
            navigationManager.RenewToken();
            navigationManager.UpdateAlertList();
            navigationManager.ResetPage(navigationManager.GetLoginPage());
            navigationManager.ResetState(MenuStateBase.LoginMenuState);
            navigationManager.PushPage(navigationManager.GetAlertListPage());
            navigationManager.PushState(MenuStateBase.AlertListMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Reset discards every page and state above and leaves login as the only entry, for
        /// example [login, list, detail] becomes [login].
        /// </summary>
        public void PerformLogoutImpl(INavigationManager navigationManager)
        {
            log.trace("changing to logged out state");
            navigationManager.ResetPage(navigationManager.GetLoginPage());
            navigationManager.ResetState(MenuStateBase.LoginMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// A completed password reset ends the same way as logout, back at a single fresh login
        /// entry; registration below does the same.
        /// </summary>
        public void PerformPasswordResetImpl(INavigationManager navigationManager)
        {
            log.trace("password reset");
            navigationManager.ResetPage(navigationManager.GetLoginPage());
            navigationManager.ResetState(MenuStateBase.LoginMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        public void PerformRegistrationImpl(INavigationManager navigationManager)
        {
            log.trace("registration");
            navigationManager.ResetPage(navigationManager.GetLoginPage());
            navigationManager.ResetState(MenuStateBase.LoginMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }

        /// <summary>
        /// About is pushed over whatever is on top, and AboutMenuState pops it again on back.
        /// </summary>
        public void PresentAboutImpl(INavigationManager navigationManager)
        {
            log.trace("show about page");
            navigationManager.PushPage(navigationManager.GetAboutPage());
            navigationManager.PushState(MenuStateBase.AboutMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Used by the push startup state: the pushes match a normal login, but the alert list is
        /// not cleared first and the list goes over whatever the stack already holds.
        /// </summary>
        public void PresentAlertListLoginImpl(INavigationManager navigationManager, AlertMessage alertDetail)
        {
            log.trace("present alert detail from login page");
            navigationManager.RenewToken();
            navigationManager.UpdateAlertList();
            navigationManager.PushPage(navigationManager.GetAlertListPage());
            navigationManager.PushState(MenuStateBase.AlertListMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// The page's view model is cast to AlertDetailViewModel; another view model type throws
        /// InvalidCastException.
        /// </summary>
        public void PresentAlertDetailAlertListImpl(INavigationManager navigationManager, AlertMessage alertDetail)
        {
            log.trace("present alert detail from alert list page");
            var alertDetailPage = navigationManager.GetAlertDetailPage(alertDetail);
            ((AlertDetailViewModel)alertDetailPage.BindingContext).MarkRead();
            // With the detail page above the list, going back or asking for the list returns to it
            // with one pop.
            navigationManager.PushPage(alertDetailPage);
            navigationManager.PushState(MenuStateBase.AlertDetailMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// The token is renewed first, then both stacks reset to login under
        /// PushMessageLoginMenuState, so the next login goes through PerformPushLoginImpl.
        /// </summary>
        public void PresentPushMessageLoginImpl(INavigationManager navigationManager)
        {
            log.trace("present login page during push message startup");
            navigationManager.RenewToken();
            navigationManager.ResetPage(navigationManager.GetLoginPage());
            navigationManager.ResetState(MenuStateBase.PushMessageLoginMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Startup login builds [login, list] from scratch whatever the stack held before, with
        /// LoginMenuState at the root beneath the list.
        /// </summary>
        public void PresentAlertListStartupImpl(INavigationManager navigationManager)
        {
            log.trace("present alert list during startup");
            navigationManager.RenewToken();
            navigationManager.UpdateAlertList();
            navigationManager.ResetPage(navigationManager.GetLoginPage());
            navigationManager.ResetState(MenuStateBase.LoginMenuState);
            navigationManager.PushPage(navigationManager.GetAlertListPage());
            navigationManager.PushState(MenuStateBase.AlertListMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Pushed over the current entry; ForgotPasswordMenuState pops it again on back or login.
        /// </summary>
        public void PresentForgotPasswordImpl(INavigationManager navigationManager)
        {
            log.trace("present password reset page");
            navigationManager.PushPage(navigationManager.GetForgotPasswordPage());
            navigationManager.PushState(MenuStateBase.ForgotPasswordMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Both stacks reset to a single login entry with the ordinary login state.
        /// </summary>
        public void PresentLoginImpl(INavigationManager navigationManager)
        {
            log.trace("present login page");
            navigationManager.ResetPage(navigationManager.GetLoginPage());
            navigationManager.ResetState(MenuStateBase.LoginMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// One page and one state are removed, so the entry below becomes current again on both
        /// stacks.
        /// </summary>
        public void PresentPreviousImpl(INavigationManager navigationManager)
        {
            log.trace("return to previous page");
            navigationManager.PopPage();
            navigationManager.PopState();
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Shows the busy page, waits for the process, then pops it, also when the process throws.
        /// </summary>
        public async Task PresentLoadingPageImplAsync(INavigationManager navigationManager, string title, Func<Task> process)
        {
            log.trace("present alert detail from alert list page");
            // GetLoadingPage must return a LoadingPage; any other page type throws
            // InvalidCastException before anything is pushed.
            var loadingPage = (LoadingPage)navigationManager.GetLoadingPage(title, process);
            navigationManager.PushPage(loadingPage);
            // LoadingPageMenuState disables the menu and ignores back, so the user cannot pop this
            // page while the process runs.
            navigationManager.PushState(MenuStateBase.LoadingPageMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            try
            {
                // The process runs through the page only after the page has been navigated to. An
                // exception from it reaches the caller after the finally block has popped the
                // page.
                await loadingPage.RunProcessAsync();
            }
            finally
            {
                log.trace("on loading page");
                // This pop assumes the loading entry is still on top; anything pushed during the
                // process would be popped in its place.
                navigationManager.PopPage();
                navigationManager.PopState();
                navigationManager.Navigate();
            }
            log.trace("done");
        }
        /// <summary>
        /// Pushed over the current entry; RegistrationMenuState pops it again on back or login.
        /// </summary>
        public void PresentRegistrationImpl(INavigationManager navigationManager)
        {
            log.trace("present registration page");
            navigationManager.PushPage(navigationManager.GetRegistrationPage());
            navigationManager.PushState(MenuStateBase.RegistrationMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Registration is popped first so the reset page takes its place instead of stacking on
        /// it, for example [login, registration] becomes [login, forgot].
        /// </summary>
        public void PresentForgotPasswordFromRegistrationImpl(INavigationManager navigationManager)
        {
            log.trace("present password reset page from registration page");
            navigationManager.PopPage();
            navigationManager.PopState();
            navigationManager.PushPage(navigationManager.GetForgotPasswordPage());
            navigationManager.PushState(MenuStateBase.ForgotPasswordMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// This mirrors the method above, so switching between the two pages any number of times
        /// leaves the stack depth unchanged.
        /// </summary>
        public void PresentRegistrationFromForgotPasswordImpl(INavigationManager navigationManager)
        {
            log.trace("present registration page from password reset page");
            navigationManager.PopPage();
            navigationManager.PopState();
            navigationManager.PushPage(navigationManager.GetRegistrationPage());
            navigationManager.PushState(MenuStateBase.RegistrationMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Resets the page and the state together, so both stacks hold the login entry alone.
        /// </summary>
        public void ProcessLoginPushMessageImpl(INavigationManager navigationManager, int batchId)
        {
            log.trace("processing push message while logged out");
            // The batch id is stored on the manager, not on the shared state object, and before
            // the reset, so it outlasts the state change.
            navigationManager.SetPushMessageBatchId(batchId);
            navigationManager.ResetPage(navigationManager.GetLoginPage());
            navigationManager.ResetState(MenuStateBase.PushMessageLoginMenuState);
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// Pops About and shows the page beneath it, then passes the batch id back to the
        /// navigation manager, so the message is processed with About already gone.
        /// </summary>
        public void ProcessAboutPushMessageImpl(INavigationManager navigationManager, int batchId)
        {
            log.trace("processing push message while viewing about page");
            navigationManager.PopPage();
            navigationManager.PopState();
            navigationManager.Navigate();
            log.trace("navigating");
            navigationManager.ProcessPushMessage(batchId);
            log.trace("done");
        }
        /// <summary>
        /// The list is refreshed first, then the detail page is popped so the list beneath it is
        /// shown.
        /// </summary>
        public void ProcessAlertDetailPushMessageImpl(INavigationManager navigationManager, int batchId)
        {
            log.trace("processing push message while viewing alert detail page");
            navigationManager.UpdateAlertList();
            navigationManager.PopPage();
            navigationManager.PopState();
            log.trace("navigating");
            navigationManager.Navigate();
            log.trace("done");
        }
        /// <summary>
        /// The list is already on top, so only its contents are refreshed and neither stack
        /// changes.
        /// </summary>
        public void ProcessAlertListPushMessageImpl(INavigationManager navigationManager, int batchId)
        {
            log.trace("processing push message while viewing alert list page");
            navigationManager.UpdateAlertList();
            log.trace("done");
        }
    }
}
