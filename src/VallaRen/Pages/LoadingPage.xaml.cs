/*
 * Page that shows a bound title while a caller-supplied async task runs, with the back button
 * disabled.
 */
using VallaRen.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VallaRen.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        private Func<Task> _process;
        public string PageTitle { get; set; }
        public LoadingPage(string pageTitle, Func<Task> process)
        {
            this.PageTitle = pageTitle;

            this.InitializeComponent();
            _process = process;

            // PageTitle raises no change notification, so only the value set before this binding
            // is shown.
            this.BindingContext = this;
        }

        public async Task RunProcessAsync()
        {
            // The constructor doesn't start the task; the caller must await this method.
            await _process();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the user can't leave.
            return true;
        }
    }
}
