/*
 * Shows one alert message: the page logs the item it receives, binds a view model built from it,
 * hides the navigation bar, and listens on MessagingCenter for "Error" and "Dismissed" posts from
 * that view model type. A "Dismissed" post removes both subscriptions, so later posts no longer
 * reach this page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using VallaRen.Extensions;
using VallaRen.Models;
using VallaRen.Extensions.Log;
using VallaRen.ViewModels;

namespace VallaRen.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertDetail : ContentPage
    {
        ILogger log = LogManager.GetLogger();
        public AlertDetail(AlertMessage item = null)
        {
            InitializeComponent();

            if (item != null)
            {
                log.trace($"BatchId={item.BatchId}, Company={item.Company}, CreatedAt={item.CreatedAt}, Id={item.Id}, MessageCreated={item.MessageCreated}, Title={item.Title}, Text={item.Text}");
            } else
            {
                // A null item is only logged; the view model is still created with null.
                log.warn("item is null");
            }

            BindingContext = new AlertDetailViewModel(item);

            NavigationPage.SetHasNavigationBar(this, false);

            // process all the message bus post from the viewmodel send to the view
            MessagingCenter.Subscribe<AlertDetailViewModel>(this, "Error", sender =>
            {
                DisplayAlert("Alert", "We are unable to process your response at this time. Please try again later.", "OK");
            });

            // process all the message bus post from the viewmodel send to the view
            MessagingCenter.Subscribe<AlertDetailViewModel>(this, "Dismissed", sender =>
            {
                // Both subscriptions are removed here, including the "Dismissed" handler that is
                // currently running.
                MessagingCenter.Unsubscribe<AlertDetailViewModel>(this, "Error");
                MessagingCenter.Unsubscribe<AlertDetailViewModel>(this, "Dismissed");
            });
        }

        protected override bool OnBackButtonPressed()
        {
            App.Instance.MasterMenuPage.ShowPreviousPage();
            // Returning true marks the back press as handled, so Xamarin.Forms does not run its
            // default back navigation.
            return true;
        }
    }
}
