/*
 * Reads and refreshes Firebase Remote Config values on Android behind IRemoteConfigProvider.
 * FetchAndActivate starts a fetch on the main thread and activates the fetched values once that
 * task ends, whether or not the fetch succeeded. Reads through the indexer or ContainsKey see new
 * values only after that activation.
 */
using System;

using Xamarin.Forms;


using Firebase.RemoteConfig;

namespace VallaRen.Configuration
{
    public class AndroidRemoteConfigProvider : IRemoteConfigProvider
    {
        public string this[string key]
        {
            get
            {
                string value = FirebaseRemoteConfig.Instance.GetString(key);
                // A value stored with surrounding double quotes comes back without them: "abc",
                // quotes included, becomes abc. Trim removes every leading and trailing quote, not
                // just one at each end.
                if (value.StartsWith("\"") && value.EndsWith("\""))
                {
                    value = value.Trim('"');
                }

                return value;
            }
        }

        public void FetchAndActivate(int cacheExpirationSeconds)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                FirebaseRemoteConfig.Instance.FetchAsync(cacheExpirationSeconds).ContinueWith(FirebaseContinuationTask);
            });
                
        }

        public bool ContainsKey(string key)
        {
            return !String.IsNullOrEmpty(FirebaseRemoteConfig.Instance.GetString(key));
        }

        void FirebaseContinuationTask(System.Threading.Tasks.Task task)
        {
            // yes, we don't need to pass the args - they're ignored!
            FirebaseRemoteConfig.Instance.ActivateFetched();
        }
    }
}
