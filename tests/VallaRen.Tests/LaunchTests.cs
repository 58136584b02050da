/*
 * Checks which screen the app opens on at Launch depending on the stored session and an optional
 * BatchId extra. It also covers work done at or around launch: the notification channel,
 * push-token renewal, remote config taking effect, the multi-line label renderer, and the logger's
 * output format. Each test sets up its server account, alerts and stored settings first, then
 * calls Launch and inspects Shown, Menu and List.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Firebase.Iid;
using Firebase.RemoteConfig;
using VallaRen.Configuration;
using VallaRen.Droid;
using VallaRen.Extensions;
using VallaRen.Extensions.Log;
using VallaRen.Pages;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VallaRen.Tests
{
    public class LaunchTests : AppTest
    {
        [Fact]
        public void LaunchWithoutTokenShowsLoginWithMenuOffAndCreatesChannel()
        {
            var activity = Launch();

            Assert.IsType<LoginView>(Shown);
            Assert.False(Menu.IsGestureEnabled);
            var notifications = (NotificationManager)activity.GetSystemService(Context.NotificationService);
            // Launch creates the notification channel under MainActivity.CHANNEL_ID.
            Assert.NotNull(notifications.GetNotificationChannel(MainActivity.CHANNEL_ID));
        }

        [Fact]
        public void LaunchWithStoredTokenShowsTheServersAlertsWithMenuOn()
        {
            var account = NewAccount();
            SendAlert(account.Company, "Older");
            SendAlert(account.Company, "Newer");
            StoreSession(account.Email);

            Launch();

            Assert.IsType<AlertList>(Shown);
            Assert.True(Menu.IsGestureEnabled);
            // "Newer" was sent after "Older" yet is listed first, so the list is newest first.
            Assert.Equal(new[] { "Newer", "Older" }, List.Items.Select(a => a.Title));
        }

        [Fact]
        public void LaunchWithExpiredTokenShowsLogin()
        {
            var account = NewAccount();
            StoreSession(account.Email);
            // An expiry one minute in the past makes the app treat the stored token as expired,
            // even though the server still accepts it.
            Settings.AccessTokenExpirationDate = DateTime.UtcNow.AddMinutes(-1);

            Launch();

            Assert.IsType<LoginView>(Shown);
        }

        [Fact]
        public async Task LaunchFromNotificationLoggedOutAsksForLoginThenShowsList()
        {
            var account = NewAccount();
            var batchId = SendAlert(account.Company, "Pushed");

            // The launch carries the batch id as a tapped notification would, while the user is
            // signed out.
            Launch(batchId.ToString());
            Assert.IsType<LoginView>(Shown);
            Assert.False(Menu.IsGestureEnabled);

            await SignInAsync(account.Email);

            Assert.IsType<AlertList>(Shown);
            Assert.True(Menu.IsGestureEnabled);
            Assert.Equal(batchId, Assert.Single(List.Items).BatchId);
            // Logging out from the list returns to the login screen.
            Menu.PerformLogout();
            Assert.IsType<LoginView>(Shown);
        }

        [Fact]
        public void LaunchFromNotificationLoggedInShowsList()
        {
            var account = NewAccount();
            var batchId = SendAlert(account.Company, "Pushed");
            StoreSession(account.Email);

            Launch(batchId.ToString());

            Assert.IsType<AlertList>(Shown);
            Assert.Equal(batchId, Assert.Single(List.Items).BatchId);
        }

        [Fact]
        public void RefreshedPushTokenIsStoredAndAnExpiredOneIsRenewedAtLaunch()
        {
            // OnTokenRefresh copies the instance's current token into Settings.PushToken.
            new MyFirebaseIIDService().OnTokenRefresh();
            Assert.Equal(FirebaseInstanceId.Instance.Token, Settings.PushToken);

            var account = NewAccount();
            StoreSession(account.Email);
            // A push-token expiry in the past makes Launch register the token again. Both the
            // server's copy and the renewed date are polled because the renewal finishes after
            // Launch returns.
            Settings.PushTokenExpirationDate = DateTime.UtcNow.AddDays(-1);

            Launch();

            var user = Store.FindUser(account.Email);
            WaitUntil(() => user.PushToken == FirebaseInstanceId.Instance.Token);
            WaitUntil(() => Settings.PushTokenExpirationDate > DateTime.UtcNow.AddDays(1));
        }

        [Fact]
        public async Task ActivatedRemoteValueWinsOverConfigXml()
        {
            Launch();
            var remote = FirebaseRemoteConfig.Instance;
            // The value is set as a JSON string. After activation Config returns it without the
            // quotes.
            remote.SetRemoteValue(Config.AppCenterAndroidKey, "\"remote-key\"");
            await remote.FetchAsync(0);
            // A fetch alone changes nothing: Config.Current keeps its earlier value until the
            // fetched values are activated.
            Assert.Equal("", Config.Current[Config.AppCenterAndroidKey]);

            remote.ActivateFetched();

            Assert.Equal("remote-key", Config.Current[Config.AppCenterAndroidKey]);
        }

        [Fact]
        public void RegisteredRendererSetsTheTextViewsLines()
        {
            var activity = Launch();

            // Lines = 2 turns single-line mode off and sets two lines. A label left unset gives a
            // LineCount of -1.
            var limited = Platform.CreateRendererWithContext(new MultiLineLabel { Lines = 2 }, activity);
            var unlimited = Platform.CreateRendererWithContext(new MultiLineLabel(), activity);

            Assert.IsType<CustomMultiLineLabelRenderer>(limited);
            Assert.Equal(2, limited.Control.LineCount);
            Assert.False(limited.Control.IsSingleLine);
            Assert.Equal(-1, unlimited.Control.LineCount);
        }

        [Fact]
        public void LoggerWritesLinesAtOrAboveTheThreshold()
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The threshold is Info, so the debug line is dropped while warn and error are
                // written.
                var log = new LoggerImpl(typeof(LaunchTests), new LoggerCoreImpl(Level.Info));
                log.debug("hidden");
                log.warn("shown {0}", 42);
                // The template "{1}" with a single argument raises FormatException inside the
                // logger. The logger writes an ERROR line naming the exception and the raw
                // template instead of throwing.
                log.error("bad {1}", 1);
            }
            finally
            {
                Console.SetOut(console);
            }

            var lines = output.ToString().Trim().Split(Environment.NewLine);
            Assert.Equal(2, lines.Length);
            // Line format: a timestamp with seven fractional digits, the level, the thread id in
            // brackets, the class name, the calling method's name, then the message.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{7} WARN \[\d+\] LaunchTests LoggerWritesLinesAtOrAboveTheThreshold shown 42$", lines[0]);
            Assert.EndsWith("ERROR [" + Environment.CurrentManagedThreadId + "] LaunchTests LoggerWritesLinesAtOrAboveTheThreshold log message evaluation caused FormatException - log message was \"bad {1}\"", lines[1]);
        }
    }
}
