/*
 * Checks rules that need no screens: how AlertMessageObservableCollection.Update syncs to a server
 * list, how AlertMessage derives its icon, opacity and creation text, and which messages
 * APIServices gives for refused tokens, unknown alerts and an unreachable service. The two service
 * tests call Launch before creating APIServices, and they change the shared token and remote
 * config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VallaRen.Configuration;
using VallaRen.Extensions;
using VallaRen.Models;
using VallaRen.Services;
using Xunit;

namespace VallaRen.Tests
{
    public class RuleTests : AppTest
    {
        /// <summary>
        /// Builds an alert with just an id and a title, using "t" unless one is given.
        /// </summary>
        static AlertMessage Alert(int batchId, string title = "t") => new AlertMessage { BatchId = batchId, Title = title };

        static int[] BatchIds(AlertMessageObservableCollection items) => items.Select(a => a.BatchId).ToArray();

        [Fact]
        public void UpdateFollowsTheServerList()
        {
            var items = new AlertMessageObservableCollection();
            // The first update fills an empty collection in the server's order.
            items.Update(new[] { Alert(3), Alert(2), Alert(1) });
            Assert.Equal(new[] { 3, 2, 1 }, BatchIds(items));

            var changed = Alert(2, "changed");
            // Starting from 3,2,1, the server list 5,4,1,2 drops 3, adds 5 and 4, and moves 2 to
            // the end as the new instance.
            items.Update(new[] { Alert(5), Alert(4), Alert(1), changed });
            Assert.Equal(new[] { 5, 4, 1, 2 }, BatchIds(items));
            Assert.Same(changed, items[3]);

            // Reordering alone is followed too: 5,4 becomes 4,5.
            items.Update(new[] { Alert(4), Alert(5) });
            Assert.Equal(new[] { 4, 5 }, BatchIds(items));

            // An empty list clears the collection, and a later null does the same.
            items.Update(new List<AlertMessage>());
            Assert.Empty(items);
            items.Update(new[] { Alert(6) });
            items.Update(null);
            Assert.Empty(items);
            items.Update(new[] { Alert(6) });
            Assert.Equal(new[] { 6 }, BatchIds(items));
        }

        [Fact]
        public void AlertIconOpacityAndCreationText()
        {
            // The icon depends on the read flag and the answer. Unread "yes" gives the same icon
            // as read with no answer.
            var pending = new AlertMessage { MessageRead = true }.MarkComplete;
            var accepted = new AlertMessage { MessageRead = true, Acknowledged = "yes" }.MarkComplete;
            Assert.Same(pending, new AlertMessage { Acknowledged = "yes" }.MarkComplete);
            // "YES" gives the same icon as "yes", so the match ignores case, while "no" gives a
            // different icon.
            Assert.Same(accepted, new AlertMessage { MessageRead = true, Acknowledged = "YES" }.MarkComplete);
            Assert.NotSame(accepted, new AlertMessage { MessageRead = true, Acknowledged = "no" }.MarkComplete);
            Assert.NotSame(pending, accepted);

            Assert.Equal(1.0, new AlertMessage().AlertOpacity);
            // Reading an alert dims it from 1.0 to 0.6.
            Assert.Equal(0.6, new AlertMessage { MessageRead = true }.AlertOpacity);

            var now = DateTime.UtcNow;
            Assert.Null(new AlertMessage().MessageCreated);
            // Today's alerts show the local short time "t"; older ones show the short date "d". No
            // creation time gives null.
            Assert.Equal(now.ToLocalTime().ToString("t"), new AlertMessage { CreatedAt = now }.MessageCreated);
            // One hour before local midnight today, converted to UTC, counts as "Yesterday".
            Assert.Equal("Yesterday", new AlertMessage { CreatedAt = DateTime.Today.AddHours(-1).ToUniversalTime() }.MessageCreated);
            Assert.Equal(now.AddDays(-3).ToLocalTime().ToString("d"), new AlertMessage { CreatedAt = now.AddDays(-3) }.MessageCreated);
        }

        [Fact]
        public async Task ServiceRefusesUnknownOrExpiredTokensAndUnknownAlerts()
        {
            Launch();
            var api = new APIServices();
            var account = NewAccount();

            // An unknown token gives the session-ended message.
            Settings.AccessToken = "unknown";
            Assert.Equal("Your session has ended. Please sign in again.", (await api.GetAlertsAsync()).ErrorMessage);

            await api.LoginAsync(account.Email, Password);
            Assert.True((await api.GetAlertsAsync()).Succeeded);
            // Sessions are keyed by token. Moving this one's expiry into the past makes the server
            // refuse the next call.
            Store.Sessions[Settings.AccessToken].ExpiresUtc = DateTime.UtcNow.AddSeconds(-1);
            Assert.False((await api.GetAlertsAsync()).Succeeded);

            await api.LoginAsync(account.Email, Password);
            // No alert with batch id 12345 belongs to this account, so the delete is refused with
            // a plain message.
            var deleted = await api.DeleteAlertAsync(12345);
            Assert.Equal((false, "This message no longer exists."), (deleted.Succeeded, deleted.ErrorMessage));
        }

        [Fact]
        public async Task UnreachableServiceGivesAPlainMessage()
        {
            Launch();
            var address = Config.Current[Config.ServiceUrlKey];
            // Points the service at a loopback address the test expects to be unreachable. The
            // finally block restores the earlier URL because later tests share the static config.
            SetRemoteConfig(Config.ServiceUrlKey, "http://127.0.0.1:9/");
            try
            {
                var result = await new APIServices().ForgotPasswordAsync("someone@example.test");
                Assert.Equal("The alert service can't be reached. Please try again later.", result.ErrorMessage);
            }
            finally
            {
                SetRemoteConfig(Config.ServiceUrlKey, address);
            }
        }
    }
}
