/*
 * Code-behind for an alerts page: it binds a new AlertListViewModel, hides the navigation bar, and
 * turns that view model's "Error" messages into a generic dialog.
 */
using VallaRen.Extensions;
using VallaRen.Extensions.Log;
using VallaRen.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VallaRen.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertList : ContentPage
    {
        private readonly ILogger log = LogManager.GetLogger();

        public AlertList()
        {
            InitializeComponent();
            BindingContext = new AlertListViewModel();
            NavigationPage.SetHasNavigationBar(this, false);

            // The subscription matches on sender type only, so an "Error" from any
            // AlertListViewModel instance shows this page's dialog.
            MessagingCenter.Subscribe<AlertListViewModel>(this, "Error", (sender) =>
            {
                DisplayAlert("Alert", "We are unable to process your request at this time. Please try again later.", "OK");
            });
        }
    }
}
