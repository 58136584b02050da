// Stand-in for Firebase (Remote Config, Cloud Messaging, Instance ID): no message or fetch leaves
// this machine. The host or a test sets the remote values; like Firebase, they reach the app
// only after a fetch and then an activate.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;

namespace Firebase.RemoteConfig
{
    public class FirebaseRemoteConfig
    {
        public static FirebaseRemoteConfig Instance { get; } = new FirebaseRemoteConfig();

        readonly Dictionary<string, string> remote = new Dictionary<string, string>();
        Dictionary<string, string> fetched = new Dictionary<string, string>();
        Dictionary<string, string> active = new Dictionary<string, string>();

        /// <summary>What the Firebase console holds for this app.</summary>
        public void SetRemoteValue(string key, string value)
        {
            lock (remote) remote[key] = value;
        }

        public Task FetchAsync(long cacheExpirationSeconds)
        {
            lock (remote) fetched = new Dictionary<string, string>(remote);
            return Task.CompletedTask;
        }

        public bool ActivateFetched()
        {
            active = fetched;
            return true;
        }

        public string GetString(string key) => active.GetValueOrDefault(key, string.Empty);
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        readonly Notification notification;

        public RemoteMessage(string from, IDictionary<string, string> data, Notification notification = null)
        {
            From = from;
            // As on a device, a message without a data payload has an empty map, not null.
            Data = data ?? new Dictionary<string, string>();
            this.notification = notification;
        }

        public string From { get; }
        public IDictionary<string, string> Data { get; }
        public Notification GetNotification() => notification;

        public class Notification
        {
            public Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }
            public string Title { get; }
            public string Body { get; }
        }
    }

    public abstract class FirebaseMessagingService : Service
    {
        public abstract void OnMessageReceived(RemoteMessage message);
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>Made once for this app install.</summary>
        public string Token { get; } = Guid.NewGuid().ToString("N");
    }

    public abstract class FirebaseInstanceIdService : Service
    {
        public abstract void OnTokenRefresh();
    }
}
