/*
 * Drives the alert list, alert detail, side menu and push-notification flows end to end against
 * the loopback alert server that AppTest starts. Each test checks both what the app shows and what
 * the server's store recorded. Most tests begin with LaunchSignedIn, which sends the alerts before
 * launch so the list already holds them. The account stays in a field so later steps can send more
 * alerts to the same company and look up server records by its email.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Messaging;
using Microsoft.AppCenter.Push;
using VallaRen.Extensions;
using VallaRen.Models;
using VallaRen.Pages;
using VallaRen.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace VallaRen.Tests
{
    public class AlertTests : AppTest
    {
        (string Email, string Company) account;

        /// <summary>Launches signed in, with the given alerts sent to the user's company.</summary>
        List<int> LaunchSignedIn(params string[] subjects)
        {
            // Each call registers a new account in a company of its own, so alerts sent by other
            // tests never reach this list.
            account = NewAccount();
            // ToList forces every send to happen now; Select is lazy, so without it the alerts
            // would only be sent when the returned list was enumerated, after Launch or not at
            // all.
            var batchIds = subjects.Select(s => SendAlert(account.Company, s)).ToList();
            // The session is stored before Launch so the app opens on the alert list instead of
            // the login screen, as LaunchTests shows for a stored token.
            StoreSession(account.Email);
            Launch();
            return batchIds;
        }

        /// <summary>
        /// Single throws if the alert is missing from the list or listed twice, so each lookup also
        /// asserts that the alert appears exactly once.
        /// </summary>
        AlertMessage Listed(int batchId) => List.Items.Single(a => a.BatchId == batchId);

        /// <summary>
        /// Returns true only if some TSender sent "Error" while the action ran, because the
        /// subscription exists only for the duration of the call.
        /// </summary>
        static bool SendsError<TSender>(System.Action action) where TSender : class
        {
            // A fresh object serves as the subscriber key, so unsubscribing removes this
            // subscription and no other.
            var subscriber = new object();
            var sent = false;
            MessagingCenter.Subscribe<TSender>(subscriber, "Error", _ => sent = true);
            action();
            MessagingCenter.Unsubscribe<TSender>(subscriber, "Error");
            return sent;
        }

        [Fact]
        public void ListShowsAlertsEmptyLabelAndPicksUpNewOnesOnRefresh()
        {
            // With no subjects, the new company has no alerts and the list starts empty.
            LaunchSignedIn();
            Assert.True(List.IsEmpty);

            var batchId = SendAlert(account.Company, "Fresh");
            // Clearing the text first means the StartsWith check below proves that this refresh
            // set it again.
            List.RefreshDateTime = "";
            // The assertions that follow run immediately, with no waiting, so they rely on the
            // refresh having finished by the time Execute returns.
            List.RefreshCommand.Execute(null);

            Assert.False(List.IsEmpty);
            Assert.False(List.IsBusy);
            Assert.StartsWith("Updated ", List.RefreshDateTime);
            // An unread alert is drawn at full opacity; RuleTests shows it drops to 0.6 once read.
            Assert.Equal(1.0, Assert.Single(List.Items, a => a.BatchId == batchId).AlertOpacity);

            // The server does not know this token, so the next refresh fails. RuleTests shows the
            // session-ended message for the same case.
            Settings.AccessToken = "unknown";
            Assert.True(SendsError<AlertListViewModel>(() => List.RefreshCommand.Execute(null)));
            // The failed refresh keeps the earlier item instead of clearing the list.
            Assert.Single(List.Items);
        }

        [Fact]
        public async Task DeleteRemovesTheAlertFromServerAndList()
        {
            // Batch ids come back in send order: index 0 is "Keep" and index 1 is "Drop".
            var batchIds = LaunchSignedIn("Keep", "Drop");

            await List.DeleteAsync(batchIds[1]);

            // ServerAlert gives null once the store holds no record for this user and batch.
            Assert.Null(ServerAlert(account.Email, batchIds[1]));
            Assert.Equal(new[] { batchIds[0] }, List.Items.Select(a => a.BatchId));
            Assert.IsType<AlertList>(Shown);

            // ShowLoadingPageAsync passes on the exception from its action. Afterwards the list is
            // shown again and the menu gesture is back on, so the loading state is undone on
            // failure too.
            await Assert.ThrowsAsync<System.InvalidOperationException>(() => Menu.ShowLoadingPageAsync("Deleting", () => throw new System.InvalidOperationException()));
            Assert.IsType<AlertList>(Shown);
            Assert.True(Menu.IsGestureEnabled);
        }

        [Fact]
        public void OpeningAnAlertShowsItAndMarksItRead()
        {
            var batchId = LaunchSignedIn("Drill").Single();
            var replaced = new List<object>();
            // Only Replace events add items here; any other action adds an empty array, so the
            // Single below proves exactly one replacement took place.
            List.Items.CollectionChanged += (_, e) => replaced.AddRange(e.Action == NotifyCollectionChangedAction.Replace ? e.NewItems.Cast<object>() : new object[0]);

            // Choosing an item is what opens the detail screen, and the list clears its selection
            // again afterwards.
            List.SelectedItem = Listed(batchId);

            var detail = Screen<AlertDetailViewModel>();
            Assert.IsType<AlertDetail>(Shown);
            Assert.Null(List.SelectedItem);
            // The expected text follows SendAlert's body format, the subject plus " text", so
            // "Drill" becomes "Drill text".
            Assert.Equal(("Drill", "Drill text", account.Company), (detail.Item.Title, detail.Item.Text, detail.Item.Company));
            Assert.False(string.IsNullOrEmpty(detail.Date) || string.IsNullOrEmpty(detail.Time));
            Assert.True(detail.IsAwaitingResponse);
            // Opening the alert marks it read on the server, dims it to 0.6 in the list, and swaps
            // the list entry for the instance now listed.
            Assert.True(ServerAlert(account.Email, batchId).MessageRead);
            Assert.Equal(0.6, Listed(batchId).AlertOpacity);
            Assert.Same(Listed(batchId), Assert.Single(replaced));

            // SendBackButtonPressed returns true when the page handled the press, and here that
            // handling goes back to the list.
            Assert.True(Shown.SendBackButtonPressed());
            Assert.IsType<AlertList>(Shown);
        }

        [Fact]
        public void AcknowledgeAndDeclineSendTheAnswerAndReturnToTheList()
        {
            var batchIds = LaunchSignedIn("First question", "Second question");
            // The first alert is answered "yes" and the second "no", so both the Ack and Nack
            // commands are covered.
            foreach (var (batchId, answer) in new[] { (batchIds[0], "yes"), (batchIds[1], "no") })
            {
                List.SelectedItem = Listed(batchId);
                var detail = Screen<AlertDetailViewModel>();

                (answer == "yes" ? detail.AckCommand : detail.NackCommand).Execute(null);

                // The answer returns to the list asynchronously, so this polls for up to about
                // five seconds.
                WaitUntil(() => Shown is AlertList);
                Assert.Equal(answer, ServerAlert(account.Email, batchId).ResponseText);
                Assert.False(detail.IsAwaitingResponse);
                // MarkComplete is compared by reference. A read alert with the same answer must
                // produce the very same icon object as the listed one.
                var expected = new AlertMessage { MessageRead = true, Acknowledged = answer };
                Assert.Same(expected.MarkComplete, Listed(batchId).MarkComplete);
            }
        }

        [Fact]
        public async Task FailedResponseSendsErrorAndStaysOnTheAlert()
        {
            var batchId = LaunchSignedIn("Question").Single();
            List.SelectedItem = Listed(batchId);
            var detail = Screen<AlertDetailViewModel>();
            // The token is made unknown only after the detail is open, so only the response call
            // fails.
            Settings.AccessToken = "unknown";

            var sent = false;
            MessagingCenter.Subscribe<AlertDetailViewModel>(this, "Error", _ => sent = true);
            // RespondAsync is awaited directly rather than run through a command, so the error has
            // been sent before it is checked.
            await detail.RespondAsync("yes");
            MessagingCenter.Unsubscribe<AlertDetailViewModel>(this, "Error");

            Assert.True(sent);
            // After the failure the alert still awaits an answer and its detail stays on screen.
            Assert.True(detail.IsAwaitingResponse);
            Assert.IsType<AlertDetail>(Shown);
        }

        [Fact]
        public void MenuShowsMessagesAboutAndLogsOut()
        {
            LaunchSignedIn();
            // The menu's ListView is reached through the Master page. Its BindingContext holds the
            // entries.
            var menu = ((MasterMenuPageMaster)Menu.Master).ListView;
            // Single throws if no entry, or more than one, has the title.
            MasterMenuPageMenuItem Entry(string title) => ((MasterMenuPageMasterViewModel)menu.BindingContext).Items.Single(i => i.Title == title);

            // Selecting an entry navigates, and the menu clears the selection afterwards.
            menu.SelectedItem = Entry("About");
            var about = Assert.IsType<AboutPage>(Shown);
            Assert.Equal("1.0", about.appVersion);
            Assert.Null(menu.SelectedItem);
            Assert.True(about.SendBackButtonPressed());
            Assert.IsType<AlertList>(Shown);

            menu.SelectedItem = Entry("Messages");
            Assert.IsType<AlertList>(Shown);

            // Logout shows the login screen, turns the menu gesture off and leaves the access
            // token as an empty string, not null.
            menu.SelectedItem = Entry("Logout");
            Assert.IsType<LoginView>(Shown);
            Assert.False(Menu.IsGestureEnabled);
            Assert.Equal("", Settings.AccessToken);
        }

        [Fact]
        public void PushMessagesPostNotificationsCarryingTheBatchId()
        {
            // A data message posts a notification with the data's title, the fixed "text" body,
            // and the batch id as a string extra on the content intent.
            var notification = Push(7, "Data title");
            Assert.Equal(("Data title", "text", "7"), (notification.ContentTitle, notification.ContentText, notification.ContentIntent.Intent.GetStringExtra("BatchId")));

            // A message with a notification payload and no data uses that payload's title and body
            // and carries no BatchId extra.
            new MyFireMessagingService().OnMessageReceived(new RemoteMessage("sender", null, new RemoteMessage.Notification("Shown title", "Shown body")));
            notification = PostedNotification;
            Assert.Equal(("Shown title", "Shown body", null), (notification.ContentTitle, notification.ContentText, notification.ContentIntent.Intent.GetStringExtra("BatchId")));

            // After a message with neither data nor a notification, an App Center push takes over
            // id 1, with its BatchId read from CustomData.
            new MyFireMessagingService().OnMessageReceived(new RemoteMessage("sender", null));
            Microsoft.AppCenter.Push.Push.Receive(new PushNotificationReceivedEventArgs { Title = "Center", Message = "From App Center", CustomData = new Dictionary<string, string> { ["BatchId"] = "9" } });
            notification = PostedNotification;
            Assert.Equal(("Center", "From App Center", "9"), (notification.ContentTitle, notification.ContentText, notification.ContentIntent.Intent.GetStringExtra("BatchId")));
        }

        [Fact]
        public void TappedNotificationIsHandledByTheCurrentScreen()
        {
            var first = LaunchSignedIn("First").Single();
            // A tapped notification must keep the running activity's context rather than replace
            // it.
            var activity = Android.App.Application.Context;

            // Sending the notification's content intent acts as a tap. On the list it refreshes
            // the list, which now holds both alerts.
            Push(SendAlert(account.Company, "On list")).ContentIntent.Send();
            Assert.Same(activity, Android.App.Application.Context);
            Assert.IsType<AlertList>(Shown);
            Assert.Equal(2, List.Items.Count);

            List.SelectedItem = Listed(first);
            // From the detail screen, a tap returns to the list with the third alert included.
            Push(SendAlert(account.Company, "On detail")).ContentIntent.Send();
            Assert.IsType<AlertList>(Shown);
            Assert.Equal(3, List.Items.Count);

            // From the About page, a tap also returns to the list and leaves the menu gesture on.
            Menu.ShowAboutPage();
            Push(SendAlert(account.Company, "On about")).ContentIntent.Send();
            Assert.IsType<AlertList>(Shown);
            Assert.Equal(4, List.Items.Count);
            Assert.True(Menu.IsGestureEnabled);
        }

        [Fact]
        public async Task TappedNotificationOnTheAccountScreensShowsLoginThenTheList()
        {
            // The local account hides the field. No session is stored, so Launch opens on the
            // login screen.
            var account = NewAccount();
            var batchId = SendAlert(account.Company, "Pushed");
            Launch();
            Screen<LoginViewModel>().RegisterCommand.Execute(null);

            // A tap while on the account screens shows login, and a second tap leaves it there.
            Push(batchId).ContentIntent.Send();
            Assert.IsType<LoginView>(Shown);
            Push(batchId).ContentIntent.Send();
            Assert.IsType<LoginView>(Shown);

            // Signing in then opens the list holding the pushed alert.
            await SignInAsync(account.Email);
            Assert.IsType<AlertList>(Shown);
            Assert.Equal(batchId, Assert.Single(List.Items).BatchId);
        }
    }
}
