/*
 * Password-recovery page that loads its XAML layout, binds to a new ForgotPasswordViewModel, and
 * sends hardware back presses to the app's master menu page.
 */
using VallaRen.Extensions;
using VallaRen.Extensions.Log;
using VallaRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VallaRen.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordView : ContentPage
    {
        private ILogger log = LogManager.GetLogger();

        public ForgotPasswordView()
        {
            InitializeComponent();
            BindingContext = new ForgotPasswordViewModel();
        }

        protected override bool OnBackButtonPressed()
        {
            App.Instance.MasterMenuPage.ShowPreviousPage();
            // Returning true marks the back press as handled, so the platform's default back
            // navigation does not also run.
            return true;
        }
    }
}
