/*
 * Hosts the app's slide-in menu and acts as the navigation manager for a state pattern. Each
 * public Show or Perform method forwards to the current MenuStateBase object, which calls back
 * through INavigationManager to change the current page, the current state and the menu gesture.
 * Two kinds of state are kept, each with a linked-list history: the page to display and the active
 * menu state. Navigate turns the current page into the Detail view. Alert messages are looked up
 * and replaced in the alert list view model by batch id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Extensions.State;
using VallaRen.Extensions;
using VallaRen.Extensions.Log;
using VallaRen.Models;
using VallaRen.Services;
using VallaRen.ViewModels;
using Xamarin.Forms;

namespace VallaRen.Pages
{
    /// <summary>
    /// A custom page to define parameters of our navigation menu.
    /// This app will always have a menu that slides in by default.
    /// </summary>
    public class MasterMenuPage : MasterDetailPage, INavigationManager
    {
        //pages
        public LoginView LoginPage;
        /// <summary>
        /// These two pages are built once with this page and returned by the interface getters
        /// every time; the login, about and alert list pages are taken from the master view model
        /// instead.
        /// </summary>
        public ForgotPasswordView ForgotPasswordPage = new ForgotPasswordView();
        public RegisterView RegistrationPage = new RegisterView();
        public AboutPage AboutPage;
        public AlertList AlertListPage;

        //services
        public APIServices apiServices = new APIServices();

        //view models
        public AlertListViewModel AlertListViewModel;
        public AlertDetailViewModel AlertDetailViewModel;

        //variables
        private int batchId;
        /// <summary>
        /// pageState is the page Navigate will display; pageStack holds earlier pages, with the
        /// most recent at the end.
        /// </summary>
        private Page pageState;
        private LinkedList<Page> pageStack = new LinkedList<Page>();
        /// <summary>
        /// menuState receives every navigation request; stateStack holds the states replaced by
        /// PushState, with the most recent at the end.
        /// </summary>
        private MenuStateBase menuState;
        private LinkedList<MenuStateBase> stateStack = new LinkedList<MenuStateBase>();
        private MasterMenuPageMaster masterPage;
        public NavigationPage MasterNavigation;
        private static ILogger log = LogManager.GetLogger();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="batchId">
        /// Optional batchId from `#PUSH-BatchID`
        /// </param>
        public MasterMenuPage(int batchId)
        {
            log.trace("constructor");
            this.batchId = batchId;

            masterPage = new MasterMenuPageMaster();
            // The master page's binding context must be a MasterMenuPageMasterViewModel, or the
            // as-cast yields null and the next line throws. These pages are read before any state
            // call so the getters below return them.
            MasterMenuPageMasterViewModel masterMenuPageMasterViewModel = 
                masterPage.BindingContext as MasterMenuPageMasterViewModel;
            AboutPage = masterMenuPageMasterViewModel.AboutPage;
            AlertListPage = masterMenuPageMasterViewModel.AlertListPage;
            LoginPage = masterMenuPageMasterViewModel.LoginViewPage;
            AlertListViewModel = AlertListPage.BindingContext as AlertListViewModel;

            // A positive id selects the push-message startup state, e.g. 42; zero or a negative id
            // selects the normal startup state.
            if (batchId > 0)
            {
                menuState = MenuStateBase.PushMessageStartupMenuState;
            }
            else
            {
                menuState = MenuStateBase.StartupMenuState;
            }

            // Master is assigned before the state's first login or present call runs.
            Master = masterPage;

            if (ValidateSessionToken())
            {
                PerformLoginActions();
            }
            else
            {
                ShowLoginPage();
            }

            
            NavigationPage.SetHasNavigationBar(this, false);

            // The selection handler is attached only after the initial navigation has been chosen.
            masterPage.ListView.ItemSelected += OnItemSelected;
            log.trace("constructed");
        }

        /// <summary>
        /// Valid means a non-empty stored access token whose expiration is not earlier than the
        /// current UTC time; an expiration exactly equal to now still counts as valid.
        /// </summary>
        public bool ValidateSessionToken()
        {
            log.trace("validating session token");
            // check for existing session token.
            if (string.IsNullOrEmpty(VallaRen.Extensions.Settings.AccessToken))
            {
                log.trace("session token does not exist");
                return false;
            }

            // check for expiration
            if (VallaRen.Extensions.Settings.AccessTokenExpirationDate < DateTime.UtcNow)
            {
                log.trace("session token has expired");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when no push token is stored. True means either the token is
        /// unexpired or a background renewal was started, so true does not report whether renewal
        /// succeeded.
        /// </summary>
        public bool RenewPushTokenAsync()
        {
            string token = VallaRen.Extensions.Settings.PushToken;
            if (string.IsNullOrEmpty(token))
            {
                log.warn("push token does not exist");
                return false;
            }

            // Strictly greater: an expiration equal to the current time falls through to renewal.
            if (VallaRen.Extensions.Settings.PushTokenExpirationDate > DateTime.UtcNow)
            {
                log.trace("push token is still valid");
                return true;
            }

            log.debug("renewing push token");
            
            // The caller does not wait for this work and never sees its outcome or exceptions.
            Task.Run(() => { RenewPushToken(token); });

            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread and blocks on the refresh call; a false result is only
        /// logged, with no retry.
        /// </summary>
        private void RenewPushToken(string token)
        {
            log.debug("attempting to renew push token");

            // if the app is currently in a (not already running) background thread then 
            // AsyncHelpers.RunSync() will throw a thread blocking exception when executing
            // apiServices.RefreshTokenAsync(). Wrap in a Task.Run() to prevent this.
            if (!AsyncHelpers.RunSync<bool>(() => apiServices.RefreshTokenAsync(token)))
            {
                log.warn("unable to renew push token");
                return;
            }

            log.debug("push token renewed");
        }

        /// <summary>
        /// Handle item selection from nav/hamburger menu
        /// </summary>
        public void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            log.debug("OnItemSelected({0}, {1})", new SafeLog(() => sender.GetType().Name), e);
            
            // Clearing SelectedItem below raises ItemSelected again with a null item, and this
            // null check ignores that second event.
            MasterMenuPageMenuItem item = e.SelectedItem as MasterMenuPageMenuItem;
            log.debug($"item is {item}");
            if (item != null)
            {
                try
                {
                    log.debug($"item.TargetType is {item.TargetType}");
                    // Targets are matched on the full type name string. The login target clears
                    // the stored access token and then logs out through the current state.
                    if ((item.TargetType != null) && item.TargetType.ToString() == @"VallaRen.Pages.LoginView")
                    {
                        log.debug("target is LoginView");

                        // Reset Settings to default values.
                        VallaRen.Extensions.Settings.AccessToken = null;

                        PerformLogout();
                    }
                    else if ((item.TargetType != null) && item.TargetType.ToString() == @"VallaRen.Pages.AlertList")
                    {
                        log.debug("target is AlertList");
                        ShowAlertListPage();
                    }
                    else if ((item.TargetType != null) && item.TargetType.ToString() == @"VallaRen.Pages.AboutPage")
                    {
                        log.debug("target is about page");
                        ShowAboutPage();
                    }
                    else
                    {
                        // Unknown targets are only logged, but the selection is still cleared and
                        // the menu closed.
                        log.error("unknown navigation target {0}", item.TargetType);
                    }

                    //resets color on list items.
                    masterPage.ListView.SelectedItem = null;
                    IsPresented = false; //hide menu.
                }
                catch (Exception ex)
                {
                    // Exceptions from a state transition are logged here. If one occurs before the
                    // selection reset, the item stays highlighted and the menu stays open.
                    log.error("Exception while processing selection event", ex);
                }
            }
            log.debug("OnItemSelected()");
        }
        /// <summary>
        /// Menu action to perform after a successful login
        /// </summary>
        public void PerformLoginActions()
        {
            // This and the methods below forward to the current menu state with this page as
            // manager, so the result depends on which state is active.
            menuState.PerformLogin(this);
        }
        public void PerformLogout()
        {
            menuState.PerformLogout(this);
        }
        public void PerformRegistration()
        {
            menuState.PerformRegistration(this);
        }
        public void PerformPasswordReset()
        {
            menuState.PerformPasswordReset(this);
        }
        public void ShowPreviousPage()
        {
            menuState.PresentPrevious(this);
        }
        public void ShowAboutPage()
        {
            menuState.PresentAbout(this);
        }

        public void ShowForgotPasswordPage()
        {
            menuState.PresentForgotPassword(this);
        }

        public void ShowLoginPage()
        {
            menuState.PresentLogin(this);
        }

        public void ShowRegistrationPage()
        {
            menuState.PresentRegistration(this);
        }

        public void ShowAlertListPage()
        {
            menuState.PresentAlertList(this);
        }

        public async Task ShowLoadingPageAsync(string title, Func<Task> process)
        {
            // Completes when the state's loading-page presentation completes.
            await menuState.PresentLoadingPageAsync(this, title, process);
        }

        public void SetPushMessageBatchId(int batchId)
        {
            // Only stores the id; it is used later by GetPushData.
            this.batchId = batchId;
        }

        public void ProcessPushMessage(int batchId)
        {
            // Passes the id straight to the state without storing it.
            menuState.ProcessPushMessage(this, batchId);
        }

        public void ShowAlertDetailPage(AlertMessage alertDetail)
        {
            menuState.PresentAlertDetail(this, alertDetail);
        }

        Page INavigationManager.GetLoginPage()
        {
            // The page getters return the same instances on each call, while the alert detail and
            // loading getters below build a new page each time.
            return LoginPage;
        }

        Page INavigationManager.GetAboutPage()
        {
            return AboutPage;
        }

        Page INavigationManager.GetRegistrationPage()
        {
            return RegistrationPage;
        }

        Page INavigationManager.GetForgotPasswordPage()
        {
            return ForgotPasswordPage;
        }

        Page INavigationManager.GetAlertListPage()
        {
            return this.AlertListPage;
        }

        Page INavigationManager.GetAlertDetailPage(AlertMessage alertDetail)
        {
            return new AlertDetail(alertDetail);
        }

        Page INavigationManager.GetLoadingPage(string title, Func<Task> process)
        {
            return new LoadingPage(title, process);
        }

        public AlertMessage GetAlertMessage(int batchId)
        {
            log.debug($"getting alert message for batchId {batchId}");

            // Refreshes the list before searching, then returns the first message with a matching
            // BatchId.
            AlertListViewModel.PerformUpdate();

            foreach (AlertMessage message in AlertListViewModel.Items)
            {
                if (message.BatchId == batchId)
                {
                    return message;
                }
            }
            log.error($"Unable to retrieve alert message matching batchId {batchId}");

            // When nothing matches, a sentinel message is returned instead of null.
            return AlertMessage.NullAlertMessage;
        }

        /// <summary>
        /// Replaces the first item with the same BatchId in place. Null input is ignored, and a
        /// message with no match is not added.
        /// </summary>
        public void UpdateAlertMessage(AlertMessage alertMessage)
        {
            if (alertMessage == null)
            {
                return;
            }

            log.debug($"updating alert message with batchId {alertMessage.BatchId}");

            for (int i = 0; i < AlertListViewModel.Items.Count; ++i)
            {
                if (AlertListViewModel.Items[i].BatchId == alertMessage.BatchId)
                {
                    AlertListViewModel.Items[i] = alertMessage;
                    log.debug("item updated");
                    return;
                }
            }

            log.warn("matching message could not be found");
        }

        AlertMessage INavigationManager.GetPushData()
        {
            // Uses the id from the constructor or from the latest SetPushMessageBatchId call.
            return GetAlertMessage(batchId);
        }

        void INavigationManager.RenewToken()
        {
            RenewPushTokenAsync();
        }

        public void ClearAlertList()
        {
            AlertListViewModel.PerformClear();
        }

        public void UpdateAlertList()
        {
            AlertListViewModel.PerformUpdate();
        }

        void INavigationManager.Navigate()
        {
            // Each call wraps the current page in a new NavigationPage, and the active state
            // decides whether the swipe gesture can open the menu.
            Detail = new NavigationPage(pageState);
            IsGestureEnabled = menuState.IsMenuEnabled(this);
        }

        void INavigationManager.PushPage(Page page)
        {
            // The current page is saved even when it is still null, which happens before any page
            // has been set.
            pageStack.AddLast(pageState);
            pageState = page;
        }

        void INavigationManager.PopPage()
        {
            // An empty stack has a null Last node, so popping without a matching push throws.
            pageState = pageStack.Last.Value;
            pageStack.RemoveLast();
            log.trace($"restored page to {pageState}");
        }

        void INavigationManager.ResetPage(Page page)
        {
            // Drops all page history, so a later PopPage has nothing to restore.
            pageStack.Clear();
            pageState = page;
        }

        void INavigationManager.ResetState(MenuStateBase menuState)
        {
            // Drops all state history along with setting the new state.
            stateStack.Clear();
            this.menuState = menuState;
        }

        void INavigationManager.PushState(MenuStateBase menuState)
        {
            stateStack.AddLast(this.menuState);
            this.menuState = menuState;
        }

        void INavigationManager.PopState()
        {
            // Same rule as PopPage: calling this with an empty state stack throws.
            menuState = stateStack.Last.Value;
            stateStack.RemoveLast();
            log.trace($"restored state to {menuState}");
        }
    }
}
