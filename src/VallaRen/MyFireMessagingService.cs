/*
 * Receives Firebase Cloud Messaging messages on Android and turns each one into a local
 * notification that opens MainActivity with a batch id as an intent extra. Data messages supply
 * the body, title and batch id from their key-value map. Notification messages supply only the
 * body and title. The two SendNotification overloads build the same notification and differ only
 * in where the batch id comes from.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Firebase.Messaging;
using Microsoft.AppCenter.Push;
using VallaRen.Droid;
using System.Collections.Generic;
using System.Linq;

namespace VallaRen
{
    /// <summary>
    /// The service attribute and intent filter register this class for Firebase messaging events in
    /// the generated manifest.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    class MyFireMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFireMsgService";
        // Channel id used on Android O and later; creating a channel with an id that already
        // exists does not add a second channel.
        public const string PUSH_CHANNEL = "com.xamarin.myapp.push";
        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                Log.Debug(TAG, "From: " + message.From);

                // Data messages are read first; the key match ignores case, and missing keys stay
                // empty strings. A notification message comes with an empty data map.
                if (message.Data != null && message.Data.Count > 0)
                {
                    // Keys the loop does not match are ignored, and when two keys differ only by
                    // case, the one enumerated later wins.
                    string messageBody = string.Empty;
                    string messageTitle = string.Empty;
                    string batchId = string.Empty;

                    foreach (var item in message.Data)
                    {
                        switch (item.Key.ToLower())
                        {
                            case "message":
                                messageBody = item.Value;
                                break;
                            case "title":
                                messageTitle = item.Value;
                                break;
                            case "batchid":
                                batchId = item.Value;
                                break;
                        }
                    }
                    // Missing keys reach the notification as empty strings, so a message without a
                    // batch id still opens MainActivity with an empty BatchId extra.
                    SendNotification(messageBody, messageTitle, batchId);
                }
                else if (message.GetNotification() != null)
                {
                    Log.Debug(TAG, "Notification Message Body: " + message.GetNotification().Body);

                    // The cast selects the dictionary overload, and with null data the BatchId
                    // extra is null.
                    SendNotification(message.GetNotification().Body, message.GetNotification().Title, (IDictionary<string, string>)null);
                }
                else
                {
                    Push.PushNotificationReceived += (sender, e) =>
                    {
                        string notificationRecievedMessage = "Push notification received:\n\tNotification title: " + e.Title + "\n\tMessage: " + e.Message;
                        if (e.CustomData != null)
                        {
                            notificationRecievedMessage += "\n\tCustom data:\n";
                            foreach (var key in e.CustomData.Keys)
                            {
                                notificationRecievedMessage += "\t\t" + key + " : " + e.CustomData[key] + "\n";
                            }
                        }
                        SendNotification(e.Message, e.Title, e.CustomData);
                    };
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and stops here, so it does not leave this callback.
                Log.Error(TAG, "Error in OnMessageReceived(): " + ex);
            }
        }
        // Builds and posts the notification; the BatchId extra is the first value the custom data
        // enumerates, or null when there is no data.
        public void SendNotification(string body, string Header, IDictionary<string, string> CustomData = null)
        {
            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
            Notification.Builder builder;
            // If the SDK string does not parse, version stays 0 and the pre-O builder without a
            // channel is used.
            int.TryParse(Build.VERSION.Sdk, out var version);
            if (version < (int)BuildVersionCodes.O)
            {
                builder = new Notification.Builder(this);
            }
            else
            {
                // From Android O a notification needs a channel, so one is created on every call
                // before the builder is tied to it.
                var channel = new NotificationChannel(PUSH_CHANNEL, "Push", NotificationImportance.Default)
                {
                    LockscreenVisibility = NotificationVisibility.Private
                };
                notificationManager.CreateNotificationChannel(channel);
                builder = new Notification.Builder(this, PUSH_CHANNEL);
            }

            builder.SetSmallIcon(Resource.Drawable.push_icon);

            var intent = new Intent(this, typeof(MainActivity));
            intent.PutExtra("BatchId", CustomData?.Values.FirstOrDefault());

            // Next(8999) gives 0 to 8998, so the request code runs from 1000 to 9998.
            // PendingIntent matching ignores extras, so a different code keeps an earlier pending
            // intent's BatchId from being reused.
            var requestCode = new System.Random().Next(8999) + 1000;
            // ClearTop closes any activities above an existing MainActivity in its task before the
            // intent is delivered.
            intent.AddFlags(ActivityFlags.ClearTop);
            // Immutable stops the receiving side from changing the intent and is required when
            // targeting Android 12.
            var contentIntent = PendingIntent.GetActivity(this, requestCode, intent, PendingIntentFlags.Immutable);
            builder.SetContentIntent(contentIntent);

            builder.SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.push_icon));
            builder.SetContentTitle(Header);
            builder.SetContentText(body);

            // The notification is removed once the user taps it.
            builder.SetAutoCancel(true);
            // The fixed id 1 makes each new notification replace the previous one instead of
            // adding another.
            notificationManager.Notify(1, builder.Build());
        }
        // Same steps as the dictionary overload, but the batch id comes straight from the data
        // message and is an empty string when that key was absent.
        public void SendNotification(string body, string Header, string batchId)
        {
            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
            Notification.Builder builder;
            int.TryParse(Build.VERSION.Sdk, out var version);
            if (version < (int)BuildVersionCodes.O)
            {
                builder = new Notification.Builder(this);
            }
            else
            {
                var channel = new NotificationChannel(PUSH_CHANNEL, "Push", NotificationImportance.Default)
                {
                    LockscreenVisibility = NotificationVisibility.Private
                };
                notificationManager.CreateNotificationChannel(channel);
                builder = new Notification.Builder(this, PUSH_CHANNEL);
            }

            builder.SetSmallIcon(Resource.Drawable.push_icon);

            var intent = new Intent(this, typeof(MainActivity));
            intent.PutExtra("BatchId", batchId);

            var requestCode = new System.Random().Next(8999) + 1000;
            intent.AddFlags(ActivityFlags.ClearTop);
            var contentIntent = PendingIntent.GetActivity(this, requestCode, intent, PendingIntentFlags.Immutable);
            builder.SetContentIntent(contentIntent);

            builder.SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.push_icon));
            builder.SetContentTitle(Header);
            builder.SetContentText(body);

            builder.SetAutoCancel(true);
            notificationManager.Notify(1, builder.Build());
        }
    }
}
