/*
 * Backs the sign-in screen, with two ValidatableObject fields that each carry a required rule.
 * LoginAsync validates both fields, shows the first error, then signs in through CallServiceAsync
 * and on success hands over to PerformLoginActions. IsLoginButtonVisible is computed from
 * IsEnabled and raises no notification of its own, so the constructor forwards every IsEnabled
 * change to it.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VallaRen.Validations;
using Xamarin.Forms;

namespace VallaRen.ViewModels
{
    public class LoginViewModel : AccountViewModel
    {
        public LoginViewModel()
        {
            UserName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "An email is required." });
            Password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A password is required." });

            LoginCommand = new Command(async () => await LoginAsync());
            RegisterCommand = new Command(() => App.Instance.MasterMenuPage.ShowRegistrationPage());
            ForgotPasswordCommand = new Command(() => App.Instance.MasterMenuPage.ShowForgotPasswordPage());

            // Without this handler the button would not hide while CallServiceAsync switches
            // IsEnabled off, and would not return afterwards.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IsEnabled))
                {
                    OnPropertyChanged(nameof(IsLoginButtonVisible));
                }
            };
        }

        public ValidatableObject<string> UserName { get; } = new ValidatableObject<string>();
        public ValidatableObject<string> Password { get; } = new ValidatableObject<string>();

        /// <summary>
        /// The sign-in button gives way to the activity indicator while signing in.
        /// </summary>
        public bool IsLoginButtonVisible => IsEnabled;

        public ICommand LoginCommand { get; }
        public ICommand RegisterCommand { get; }
        public ICommand ForgotPasswordCommand { get; }

        public async Task LoginAsync()
        {
            // Both fields are validated so each shows its own errors.
            bool userNameValid = UserName.Validate();
            bool passwordValid = Password.Validate();
            if (!userNameValid || !passwordValid)
            {
                // The email error comes first: with both fields empty this shows "An email is
                // required.", and with only the password empty it shows "A password is required."
                Message = UserName.Errors.Concat(Password.Errors).First();
                return;
            }

            // The email is trimmed, but the password is sent exactly as typed.
            if (await CallServiceAsync(() => apiServices.LoginAsync(UserName.Value.Trim(), Password.Value)))
            {
                App.Instance.MasterMenuPage.PerformLoginActions();
            }
        }
    }
}
