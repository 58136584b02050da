/*
 * Backs the alert list page. PerformUpdate blocks until the alerts are fetched, hands them to
 * Items, and sets IsEmpty and the refresh time. Failures are logged and announced with a
 * MessagingCenter "Error" message sent from this view model. The refresh command and DeleteAsync
 * both end in PerformUpdate. Choosing an item opens its detail page through MasterMenuPage.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VallaRen.Abstractions;
using VallaRen.Extensions;
using VallaRen.Extensions.Log;
using VallaRen.Models;
using VallaRen.Services;
using Xamarin.Forms;

namespace VallaRen.ViewModels
{
    /// <summary>
    /// The alerts sent to the user's company, kept in step with the alert service.
    /// </summary>
    public class AlertListViewModel : BaseViewModel
    {
        private ILogger log = LogManager.GetLogger();
        private readonly APIServices apiServices = new APIServices();

        public AlertListViewModel()
        {
            RefreshCommand = new Command(Refresh);
            // The command parameter is the BatchId of the alert to delete.
            DeleteCommand = new Command<int>(async batchId => await DeleteAsync(batchId));
        }

        /// <summary>
        /// Items is never replaced, so the list stays bound to the same collection while Update is
        /// given each fetched list.
        /// </summary>
        public AlertMessageObservableCollection Items { get; } = new AlertMessageObservableCollection();

        private bool _isEmpty;
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set { SetProperty(ref _isEmpty, value, "IsEmpty"); }
        }

        private string _refreshDateTime = string.Empty;
        public string RefreshDateTime
        {
            get { return _refreshDateTime; }
            set { SetProperty(ref _refreshDateTime, value, "RefreshDateTime"); }
        }

        private double _imageScale = 1;
        public double ImageScale
        {
            get { return _imageScale; }
            set { SetProperty(ref _imageScale, value, "ImageScale"); }
        }

        private AlertMessage _selectedItem;
        /// <summary>
        /// Selecting an alert opens it; the selection is then cleared so it can be opened again.
        /// </summary>
        public AlertMessage SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The list's two-way binding hands the same value back while it is being set.
                if (value == _selectedItem)
                {
                    return;
                }

                SetProperty(ref _selectedItem, value, "SelectedItem");
                if (value != null)
                {
                    App.Instance.MasterMenuPage.ShowAlertDetailPage(value);
                    // This re-enters the setter with null, which differs from the stored alert, so
                    // it stores null and skips navigation because the value is null.
                    SelectedItem = null;
                }
            }
        }

        public ICommand RefreshCommand { get; }
        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Fetches the alerts and waits for them; a failure sends "Error".
        /// </summary>
        public void PerformUpdate()
        {
            // RunSync blocks the calling thread until the service answers.
            var result = AsyncHelpers.RunSync(() => apiServices.GetAlertsAsync());
            if (!result.Succeeded)
            {
                log.error("unable to get alerts: {0}", result.ErrorMessage);
                MessagingCenter.Send(this, "Error");
                return;
            }

            // After a failed fetch, Items, IsEmpty and RefreshDateTime keep their earlier values.
            Items.Update(result.Result);
            IsEmpty = Items.Count == 0;
            // The "g" format gives the current culture's short date and short time.
            RefreshDateTime = "Updated " + DateTime.Now.ToString("g");
        }

        public void PerformClear()
        {
            // IsEmpty is left as it was.
            Items.Clear();
            RefreshDateTime = string.Empty;
        }

        private void Refresh()
        {
            // The busy flag brackets the blocking fetch, and it is cleared after a failed fetch
            // too, because PerformUpdate reports a service failure by message and returns.
            IsBusy = true;
            PerformUpdate();
            IsBusy = false;
        }

        public async Task DeleteAsync(int batchId)
        {
            ApiResult<bool> result = null;
            // result is read only after this await, so it depends on ShowLoadingPageAsync having
            // run the callback to its end.
            await App.Instance.MasterMenuPage.ShowLoadingPageAsync("Deleting", async () =>
            {
                result = await apiServices.DeleteAlertAsync(batchId);
            });

            if (!result.Succeeded)
            {
                log.error("unable to delete alert {0}: {1}", batchId, result.ErrorMessage);
                MessagingCenter.Send(this, "Error");
                return;
            }

            // The list is reloaded from the service rather than edited locally, so Items and
            // IsEmpty match what the service still holds.
            PerformUpdate();
        }
    }
}
