/*
 * Starts the alert server once per test run on a free loopback port and points the app's remote
 * config at it. Tests then act as the server's HTTP client, as Android (launch intents, push
 * messages, posted notifications) or as the user on screen. The server, HttpClient, account
 * counter, Settings and Firebase config are static and shared by all tests, so parallel runs are
 * turned off for the assembly. Each test's constructor clears the stored tokens. Menu, Shown,
 * Screen and List look up the current pages fresh on every access.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using VallaRen.Configuration;
using VallaRen.Droid;
using VallaRen.Extensions;
using VallaRen.Pages;
using VallaRen.ViewModels;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VallaRen.Tests
{
    /// <summary>
    /// The alert service stand-in on a loopback port that the app reaches through its remote
    /// config, and the steps a user or Android takes. Every test starts signed out.
    /// </summary>
    public abstract class AppTest
    {
        /// <summary>
        /// Every account registers with this password, and SignInAsync uses it by default.
        /// </summary>
        protected const string Password = "secret";
        /// <summary>
        /// Static fields initialize in textual order, so the server is up before http reads its
        /// address on the next line.
        /// </summary>
        protected static readonly WebApplication Server = StartServer();
        static readonly HttpClient http = new HttpClient { BaseAddress = new Uri(Server.Urls.First()) };
        /// <summary>
        /// Counter behind the unique account names handed out by NewAccount.
        /// </summary>
        static int accounts;

        static WebApplication StartServer()
        {
            // Port 0 lets the system choose a free port; the real address is read back from Urls
            // once the server has started.
            var server = AlertServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
            // A static initializer cannot await, so this blocks until the server is listening.
            server.StartAsync().GetAwaiter().GetResult();
            // The URL ends in a slash so that relative API paths resolve beneath it.
            SetRemoteConfig(Config.ServiceUrlKey, server.Urls.First() + "/");
            return server;
        }

        protected AppTest()
        {
            // xUnit creates a new class instance for every test, so this clears both tokens before
            // each one.
            Settings.AccessToken = null;
            Settings.PushToken = null;
        }

        protected static AlertStore Store => Server.Services.GetRequiredService<AlertStore>();

        protected static void SetRemoteConfig(string key, string value)
        {
            FirebaseRemoteConfig.Instance.SetRemoteValue(key, value);
            // A cache expiration of 0 forces a real fetch. The value stays invisible to the app
            // until ActivateFetched, as LaunchTests checks.
            FirebaseRemoteConfig.Instance.FetchAsync(0).Wait();
            FirebaseRemoteConfig.Instance.ActivateFetched();
        }

        protected static MainActivity Launch(string batchId = null)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
            // The BatchId extra is added only when given, matching a launch from a tapped
            // notification.
            if (batchId != null)
                intent.PutExtra("BatchId", batchId);
            return (MainActivity)Activity.Start(intent);
        }

        protected static MasterMenuPage Menu => App.Instance.MasterMenuPage;
        /// <summary>
        /// Top page of the NavigationPage held in the menu's Detail; the cast throws if Detail is
        /// anything else.
        /// </summary>
        protected static Page Shown => ((NavigationPage)Menu.Detail).CurrentPage;
        /// <summary>
        /// The cast throws if the current screen's binding context is not T, so it doubles as an
        /// assertion.
        /// </summary>
        protected static T Screen<T>() => (T)Shown.BindingContext;
        protected static AlertListViewModel List => Menu.AlertListViewModel;

        /// <summary>Registers an account in a company of its own.</summary>
        protected static (string Email, string Company) NewAccount()
        {
            var n = Interlocked.Increment(ref accounts);
            var account = ($"user{n}@example.test", $"Company {n}");
            // Result blocks on the request, and EnsureSuccessStatusCode throws on any non-success
            // status, so a failed registration fails the test right here.
            http.PostAsJsonAsync("api/account/register", new { email = account.Item1, password = Password, companyName = account.Item2 }).Result.EnsureSuccessStatusCode();
            return account;
        }

        protected static int SendAlert(string company, string subject)
        {
            var answer = http.PostAsJsonAsync("api/alerts", new { company, subject, message = subject + " text" }).Result;
            // The id returned is the server's notification batch id for the sent alert.
            return answer.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<SentAlert>().Result.NotificationBatchId;
        }

        record SentAlert(int NotificationBatchId);

        /// <summary>Signs in without the app and stores the token as an earlier launch would have.</summary>
        protected static void StoreSession(string email)
        {
            var answer = http.PostAsJsonAsync("api/account/login", new { email, password = Password }).Result;
            var session = answer.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<StoredSession>().Result;
            // Writing both the token and its expiry means Launch treats the user as signed in.
            Settings.AccessToken = session.AccessToken;
            Settings.AccessTokenExpirationDate = session.ExpiresUtc;
        }

        record StoredSession(string AccessToken, DateTime ExpiresUtc);

        protected static async Task SignInAsync(string email, string password = Password)
        {
            var login = Screen<LoginViewModel>();
            login.UserName.Value = email;
            login.Password.Value = password;
            await login.LoginAsync();
        }

        protected static Alert ServerAlert(string email, int batchId) =>
            Store.Alerts.SingleOrDefault(a => a.Owner.Email == email && a.NotificationBatchId == batchId);

        /// <summary>A data message through the app's messaging service; gives the notification it posts.</summary>
        protected static Notification Push(int batchId, string title = "New alert")
        {
            // The batch id is sent as a string, as data messages carry string values only.
            var data = new System.Collections.Generic.Dictionary<string, string> { ["title"] = title, ["message"] = "text", ["batchId"] = batchId.ToString() };
            new MyFireMessagingService().OnMessageReceived(new RemoteMessage("sender", data));
            return PostedNotification;
        }

        protected static Notification PostedNotification =>
            ((NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService)).GetActiveNotification(1);

        protected static void WaitUntil(Func<bool> condition)
        {
            // Polls up to 100 times at 50 ms, about five seconds. It then asserts once more so a
            // timeout fails the test.
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }
    }
}
