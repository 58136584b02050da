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
    /// One alert: marking it read, and acknowledging or declining it.
    /// </summary>
    public class AlertDetailViewModel : BaseViewModel
    {
        private ILogger log = LogManager.GetLogger();
        private readonly APIServices apiServices = new APIServices();

        public AlertDetailViewModel(AlertMessage item)
        {
            Item = item;
            AckCommand = new Command(async () => await RespondAsync("yes"));
            NackCommand = new Command(async () => await RespondAsync("no"));
        }

        public AlertMessage Item { get; }

        public string Date => Item?.CreatedAt?.ToLocalTime().ToString("d");

        public string Time => Item?.CreatedAt?.ToLocalTime().ToString("t");

        /// <summary>
        /// The buttons show until the alert is acknowledged or declined.
        /// </summary>
        public bool IsAwaitingResponse => Item != null && Item.Acknowledged == null;

        public ICommand AckCommand { get; }
        public ICommand NackCommand { get; }

        /// <summary>
        /// Marks the alert read on the alert service and in the list.
        /// </summary>
        public void MarkRead()
        {
            if (Item == null || Item.MessageRead)
            {
                return;
            }

            var result = AsyncHelpers.RunSync(() => apiServices.MarkReadAsync(Item.BatchId));
            if (!result.Succeeded)
            {
                log.error("unable to mark alert {0} read: {1}", Item.BatchId, result.ErrorMessage);
                return;
            }

            Item.MessageRead = true;
            App.Instance.MasterMenuPage.UpdateAlertMessage(Item);
        }

        /// <summary>
        /// Sends "yes" or "no"; on success the list shows the answer and is shown again, and a
        /// failure sends "Error".
        /// </summary>
        public async Task RespondAsync(string responseText)
        {
            ApiResult<bool> result = null;
            await App.Instance.MasterMenuPage.ShowLoadingPageAsync("Sending", async () =>
            {
                result = await apiServices.RespondAsync(Item.BatchId, responseText);
            });

            if (!result.Succeeded)
            {
                log.error("unable to respond to alert {0}: {1}", Item.BatchId, result.ErrorMessage);
                MessagingCenter.Send(this, "Error");
                return;
            }

            Item.Acknowledged = responseText;
            Item.RespondedTime = DateTime.UtcNow;
            OnPropertyChanged(nameof(IsAwaitingResponse));
            App.Instance.MasterMenuPage.UpdateAlertMessage(Item);
            MessagingCenter.Send(this, "Dismissed");
            App.Instance.MasterMenuPage.ShowAlertListPage();
        }
    }
}
