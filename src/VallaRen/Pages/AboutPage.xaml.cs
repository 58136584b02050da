using VallaRen.Extensions.Log;
using VallaRen.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VallaRen.Pages
{
    /// <summary>
    /// Page to show app version info. 
    /// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutPage : ContentPage
	{
        ILogger log = LogManager.GetLogger();

        /// <summary>
        /// Default constructor. Initializes ContentPage and hides the navigation bar.
        /// </summary>
        public AboutPage()
        {
            InitializeComponent();
            // The page is its own binding context, so the XAML binding to appVersion reads the
            // property below.
            BindingContext = this;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Looked up on every read; needs a registered platform IAppVersion.
        /// </summary>
        public string appVersion { get => DependencyService.Get<IAppVersion>().getVersion(); }

        protected override bool OnBackButtonPressed()
        {
            App.Instance.MasterMenuPage.ShowPreviousPage();
            return true;
        }
     }
}
