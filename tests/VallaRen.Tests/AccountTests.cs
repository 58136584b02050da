/*
 * Drives the launched app's account screens through their view models and checks both the message
 * shown and the page left on screen. Sign-in, registration and password reset each get bad input
 * first, which must keep the same page up, and then good input, which must move on. Accounts and
 * alerts are created before Launch, and each Screen<T> call follows the step that navigated to
 * that page. The last test checks moving between the three screens with their buttons and with the
 * back button.
 */
using System.Linq;
using System.Threading.Tasks;
using VallaRen.Extensions;
using VallaRen.Pages;
using VallaRen.ViewModels;
using Xunit;

namespace VallaRen.Tests
{
    public class AccountTests : AppTest
    {
        [Fact]
        public async Task SignInChecksFieldsShowsServerErrorsAndShowsTheUsersAlerts()
        {
            // Each account's company gets its own alert, so the single alert checked at the end
            // shows the list holds only the signed-in user's company alerts.
            var account = NewAccount();
            var other = NewAccount();
            SendAlert(account.Company, "Mine");
            SendAlert(other.Company, "Theirs");
            Launch();
            var login = Screen<LoginViewModel>();

            // Email is checked before password, and a password of one space still counts as
            // missing.
            await SignInAsync("", Password);
            Assert.Equal("An email is required.", login.Message);
            await SignInAsync(account.Email, " ");
            Assert.Equal("A password is required.", login.Message);

            // A failed sign-in must store no token and leave the form enabled and idle so the user
            // can try again.
            await SignInAsync(account.Email, "wrong");
            Assert.Equal("The email or password is incorrect.", login.Message);
            Assert.Equal("", Settings.AccessToken);
            Assert.True(login.IsEnabled && login.IsLoginButtonVisible && !login.IsBusy);

            // An upper-cased email still signs in, so the email lookup ignores case.
            await SignInAsync(account.Email.ToUpperInvariant());
            Assert.NotEqual("", Settings.AccessToken);
            Assert.IsType<AlertList>(Shown);
            Assert.Equal("Mine", Assert.Single(List.Items).Title);
        }

        [Fact]
        public async Task RegisterChecksFieldsAndReturnsToLoginWhereTheAccountSignsIn()
        {
            var taken = NewAccount();
            Launch();
            Screen<LoginViewModel>().RegisterCommand.Execute(null);
            var register = Screen<RegisterViewModel>();
            register.UserName = "new@example.test";
            register.Password = "pass";
            // The confirmation differs only in letter case, so the password match is
            // case-sensitive.
            register.ConfirmPassword = "pasS";
            register.CompanyRegistrationName = "New Co";

            await register.RegisterAsync();
            Assert.Equal("The passwords do not match.", register.Message);

            register.ConfirmPassword = "pass";
            // With the passwords now matching, an empty company name is the only fault left, so
            // the next check covers just that field.
            register.CompanyRegistrationName = "";
            await register.RegisterAsync();
            Assert.Equal("A company name is required.", register.Message);

            register.CompanyRegistrationName = "New Co";
            // A taken email keeps the register page up, and only a fresh email returns to login,
            // where the new credentials then sign in.
            register.UserName = taken.Email;
            await register.RegisterAsync();
            Assert.Equal("An account with this email already exists.", register.Message);
            Assert.IsType<RegisterView>(Shown);

            register.UserName = "new@example.test";
            await register.RegisterAsync();
            Assert.IsType<LoginView>(Shown);
            await SignInAsync("new@example.test", "pass");
            Assert.IsType<AlertList>(Shown);
        }

        [Fact]
        public async Task ForgotPasswordChecksTheEmailAndReturnsToLogin()
        {
            var account = NewAccount();
            Launch();
            Screen<LoginViewModel>().ForgotPasswordCommand.Execute(null);
            var forgot = Screen<ForgotPasswordViewModel>();

            forgot.UserName = "";
            await forgot.SendEmailAsync();
            Assert.Equal("An email is required.", forgot.Message);

            // An unknown email is rejected and keeps the reset page up; only an existing account's
            // email returns to login.
            forgot.UserName = "nobody@example.test";
            await forgot.SendEmailAsync();
            Assert.Equal("No account has this email.", forgot.Message);
            Assert.IsType<ForgotPasswordView>(Shown);

            forgot.UserName = account.Email;
            await forgot.SendEmailAsync();
            Assert.IsType<LoginView>(Shown);
        }

        [Fact]
        public void ButtonsAndBackMoveBetweenTheAccountScreens()
        {
            Launch();

            // Every pair of account screens is linked by buttons, including register and
            // forgot-password linking directly to each other without going through login.
            Screen<LoginViewModel>().RegisterCommand.Execute(null);
            Assert.IsType<RegisterView>(Shown);
            Screen<RegisterViewModel>().ForgotPasswordCommand.Execute(null);
            Assert.IsType<ForgotPasswordView>(Shown);
            Screen<ForgotPasswordViewModel>().RegisterCommand.Execute(null);
            Assert.IsType<RegisterView>(Shown);
            Screen<RegisterViewModel>().LoginCommand.Execute(null);
            Assert.IsType<LoginView>(Shown);

            Screen<LoginViewModel>().ForgotPasswordCommand.Execute(null);
            Screen<ForgotPasswordViewModel>().LoginCommand.Execute(null);
            Assert.IsType<LoginView>(Shown);

            // Back from register or forgot-password is handled (returns true) and lands on login,
            // and the menu's swipe gesture stays off on these screens.
            Screen<LoginViewModel>().RegisterCommand.Execute(null);
            Assert.True(Shown.SendBackButtonPressed());
            Assert.IsType<LoginView>(Shown);
            Screen<LoginViewModel>().ForgotPasswordCommand.Execute(null);
            Assert.True(Shown.SendBackButtonPressed());
            Assert.IsType<LoginView>(Shown);
            Assert.False(Menu.IsGestureEnabled);
        }
    }
}
