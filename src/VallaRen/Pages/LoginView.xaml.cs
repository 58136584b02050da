/*
 * Builds the login page from its compiled XAML and binds it to a new LoginViewModel, logging debug
 * messages before and after construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VallaRen.Extensions;
using VallaRen.Extensions.Log;
using VallaRen.ViewModels;

namespace VallaRen.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginView : ContentPage
	{
        public ILogger log = LogManager.GetLogger();

        public LoginView()
		{
			log.debug("constructor");

			InitializeComponent();
            BindingContext = new LoginViewModel();

            log.debug("constructed");
        }
    }
}
