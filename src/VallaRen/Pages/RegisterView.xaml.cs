/*
 * Registration page that builds its XAML layout, binds a new RegisterViewModel, and sends the back
 * button to the master menu's previous page.
 */
using VallaRen.Extensions;
using VallaRen.Extensions.Log;
using VallaRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VallaRen.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegisterView : ContentPage
	{
        ILogger log = LogManager.GetLogger();
        public RegisterView ()
		{
            // Exceptions here are logged and swallowed, so the page can still appear partly built
            // or without a binding context.
            try
            {
                InitializeComponent();
                BindingContext = new RegisterViewModel();
            }
            catch (System.Exception e)
            {
                log.error("Error in RegisterView(): {0}", e);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            App.Instance.MasterMenuPage.ShowPreviousPage();
            // Returning true marks the press as handled, which stops Xamarin.Forms' default back
            // navigation.
            return true;
        }
	}
}
