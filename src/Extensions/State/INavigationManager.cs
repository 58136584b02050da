/*
 * Declares the contract for a navigation layer: factory methods that build pages, push-message and
 * alert-list operations, a page stack that can be pushed, popped or reset, and a parallel stack of
 * MenuStateBase states.
 */
using System;
using System.Threading.Tasks;
using VallaRen.Models;
using Xamarin.Forms;

namespace Extensions.State
{
    public interface INavigationManager
    {
        Page GetLoginPage();
        Page GetAboutPage();
        Page GetRegistrationPage();
        Page GetForgotPasswordPage();
        Page GetAlertListPage();
        Page GetAlertDetailPage(AlertMessage alertDetail);
        /// <summary>
        /// The work is passed as a Func&lt;Task&gt;, so callers hand over an asynchronous delegate
        /// rather than a task already started.
        /// </summary>
        Page GetLoadingPage(string title, Func<Task> process);

        AlertMessage GetPushData();
        void SetPushMessageBatchId(int batchId);
        void RenewToken();
        void ProcessPushMessage(int batchId);
        void UpdateAlertList();
        void ClearAlertList();

        void Navigate();
        void PushPage(Page page);
        void PopPage();
        void ResetPage(Page page);
 
        // state navigation
        void ResetState(MenuStateBase menuState);
        void PushState(MenuStateBase menuState);
        void PopState();
    }
}
