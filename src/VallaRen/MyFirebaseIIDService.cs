/*
 * Keeps the Firebase instance ID token current: when Firebase reports a refresh, the new token is
 * written to Settings.PushToken.
 */
using Android.App;
using VallaRen.Extensions;
using Firebase.Iid;

namespace VallaRen
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            // The log records only that a refresh happened, not the token itself.
            Android.Util.Log.Debug(TAG, "Refreshed token received");
            SendRegistrationToServer(refreshedToken);
        }

        void SendRegistrationToServer(string token)
        {
            Settings.PushToken = token;
        }
    }
}
