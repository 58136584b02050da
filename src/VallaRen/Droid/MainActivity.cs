/*
 * Android launch activity that starts Xamarin.Forms, reads an optional BatchId extra from the
 * launching intent and hands it to App. It then creates a notification channel when Google Play
 * Services is present. Because the activity is SingleTop, a later intent that reaches a running
 * instance arrives in OnNewIntent instead, which forwards its BatchId to the master menu page. At
 * launch a missing BatchId becomes -1.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Common;

using Firebase.RemoteConfig;

using Xamarin.Forms.Platform.Android;

using VallaRen.Services;
using VallaRen.Configuration;
using VallaRen.Extensions.Log;
using VallaRen.Extensions;

namespace VallaRen.Droid
{
    [Activity(Icon = "@drawable/icon", Theme = "@style/splashscreen", MainLauncher = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// LogManager tags this logger with MainActivity by reading the caller's stack frame while
        /// the field initializer runs.
        /// </summary>
        ILogger log = LogManager.GetLogger();
        public APIServices _apiServices = new APIServices();
        static readonly string TAG = "MainActivity";
        internal static readonly string CHANNEL_ID = "my_notification_channel";

        protected override void OnCreate(Bundle bundle)
        {
            Window.RequestFeature(Android.Views.WindowFeatures.ActionBar);
            // Replaces the splash theme named in the Activity attribute with the main theme. This
            // call and the tab and toolbar layouts are set before base.OnCreate runs.
            SetTheme(Resource.Style.MainTheme);
             
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // An exception from Forms start-up, App construction or channel setup is only logged
            // here, so it does not propagate out of OnCreate.
            try
            {
                global::Xamarin.Forms.Forms.Init(this, bundle);

                string batchId = this.Intent.GetStringExtra("BatchId");
                int batchIdi = -1;

                if (!string.IsNullOrEmpty(batchId))
                {
                    // int.TryParse writes 0 when parsing fails, so -1 survives only when the extra
                    // is missing or empty. For example, "12" gives 12 and "abc" gives 0.
                    int.TryParse(batchId, out batchIdi);
                }

                LoadApplication(new App(batchIdi, new AndroidRemoteConfigProvider()));

                // When Play Services is unavailable the channel is not created, and the reason is
                // logged by IsPlayServicesAvailable.
                if (IsPlayServicesAvailable())
                {
                    CreateNotificationChannel();
                }

            }
            catch (Exception e)
            {
                log.error("Error in OnCreate(): " + e.ToString());
            }
        }

        /// <summary>
        /// Only a non-null BatchId is acted on; an unparsable one reaches ProcessPushMessage as 0.
        /// App.Instance and its MasterMenuPage must already exist, which LoadApplication in
        /// OnCreate arranges for this instance.
        /// </summary>
        protected async override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            var batchId = intent.GetStringExtra("BatchId");

            if (batchId != null)
            {                
                int batchIdi = -1;
                int.TryParse(batchId, out batchIdi);
                App.Instance.MasterMenuPage.ProcessPushMessage(batchIdi);
            }
        }

        /// <summary>
        /// Returns true only for ConnectionResult.Success. Any other code is logged, with errors
        /// the user can resolve kept apart from unsupported devices, and the method returns false
        /// without prompting the user.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    log.error("GooglePlayServices unavailable, user resolvable: " + GoogleApiAvailability.Instance.GetErrorString(resultCode));
                }
                else
                {
                    log.error("GooglePlayServices unavailable, this device is not supported.");
                }
                return false;
            }
            else
            {
                log.debug("Google Play Services is available.");
                return true;
            }
        }

        void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }
            // The channel is registered under CHANNEL_ID, so notifications posted with that id
            // appear here. This runs on every OnCreate, and creating a channel whose id already
            // exists does not add a second one.
            var channel = new NotificationChannel(CHANNEL_ID,
                                                  "FCM Notifications",
                                                  NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };
            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
    }
}
