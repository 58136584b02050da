/*
 * Backs the registration screen with plain string fields. These are checked in a fixed order, and
 * the first failing check sets Message and stops. Only when every check passes does it call the
 * service through CallServiceAsync, and on success it hands over to PerformRegistration.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using VallaRen.Validations;
using Xamarin.Forms;

namespace VallaRen.ViewModels
{
    public class RegisterViewModel : AccountViewModel
    {
        public RegisterViewModel()
        {
            RegisterCommand = new Command(async () => await RegisterAsync());
            LoginCommand = new Command(() => App.Instance.MasterMenuPage.ShowLoginPage());
            ForgotPasswordCommand = new Command(() => App.Instance.MasterMenuPage.ShowForgotPasswordPage());
        }

        private string _userName;
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value, "UserName"); }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value, "Password"); }
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { SetProperty(ref _confirmPassword, value, "ConfirmPassword"); }
        }

        private string _companyRegistrationName;
        public string CompanyRegistrationName
        {
            get { return _companyRegistrationName; }
            set { SetProperty(ref _companyRegistrationName, value, "CompanyRegistrationName"); }
        }

        public ICommand RegisterCommand { get; }
        public ICommand LoginCommand { get; }
        public ICommand ForgotPasswordCommand { get; }

        public async Task RegisterAsync()
        {
            // One rule instance serves every check, and its ValidationMessage is unused because
            // each branch writes its own message.
            var required = new IsNotNullOrEmptyRule<string>();
            if (!required.Check(UserName))
            {
                Message = "An email is required.";
            }
            else if (!required.Check(Password))
            {
                Message = "A password is required.";
            }
            else if (Password != ConfirmPassword)
            {
                Message = "The passwords do not match.";
            }
            else if (!required.Check(CompanyRegistrationName))
            {
                Message = "A company name is required.";
            }
            else if (await CallServiceAsync(() => apiServices.RegisterAsync(UserName.Trim(), Password, CompanyRegistrationName.Trim())))
            {
                App.Instance.MasterMenuPage.PerformRegistration();
            }
        }
    }
}
