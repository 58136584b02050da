/*
 * Backs the password reset screen. It checks that an email was entered and asks the service to
 * send a reset. On success, MasterMenuPage takes the next step, and the other two commands switch
 * to the sign-in or registration screens.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using VallaRen.Validations;
using Xamarin.Forms;

namespace VallaRen.ViewModels
{
    public class ForgotPasswordViewModel : AccountViewModel
    {
        public ForgotPasswordViewModel()
        {
            SendEmailCommand = new Command(async () => await SendEmailAsync());
            LoginCommand = new Command(() => App.Instance.MasterMenuPage.ShowLoginPage());
            RegisterCommand = new Command(() => App.Instance.MasterMenuPage.ShowRegistrationPage());
        }

        private string _userName;
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value, "UserName"); }
        }

        public ICommand SendEmailCommand { get; }
        public ICommand LoginCommand { get; }
        public ICommand RegisterCommand { get; }

        public async Task SendEmailAsync()
        {
            // A rule without a message is used only for the check: null, "" or "  " show the fixed
            // message, while " a@b " passes and is sent as "a@b".
            if (!new IsNotNullOrEmptyRule<string>().Check(UserName))
            {
                Message = "An email is required.";
            }
            else if (await CallServiceAsync(() => apiServices.ForgotPasswordAsync(UserName.Trim())))
            {
                // On failure, CallServiceAsync has already put the service's error into Message.
                App.Instance.MasterMenuPage.PerformPasswordReset();
            }
        }
    }
}
