using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace VallaRen.Extensions
{
    /// <summary>
    /// Static facade over the Plugin.Settings store; every property but Password reads and writes
    /// the device's persisted key/value settings, so renaming a key loses the stored value.
    /// </summary>
    public static class Settings
    {
        #region Setting Constants

        private const string SettingsKey = "settings_key";

        private static readonly string SettingsDefault = string.Empty;

        #endregion
        private static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        public static string GeneralSettings
        {
            get => AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(SettingsKey, value);
        }

        public static string UserName
        {
            // Keys come from nameof, so renaming a property changes its storage key and orphans
            // what was saved before.
            get => AppSettings.GetValueOrDefault(nameof(UserName), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UserName), value);
        }

        // The password is kept for this run alone and never written to the device's settings.
        private static string password = string.Empty;

        public static string Password
        {
            get => password;
            set => password = value;
        }

        public static string AccessToken
        {
            get => AppSettings.GetValueOrDefault(nameof(AccessToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(AccessToken), value);
        }

        public static DateTime AccessTokenExpirationDate
        {
            // With nothing stored, the default is the current UTC time, so a missing expiry reads
            // as expiring right now.
            get => AppSettings.GetValueOrDefault(nameof(AccessTokenExpirationDate), DateTime.UtcNow);
            set => AppSettings.AddOrUpdateValue(nameof(AccessTokenExpirationDate), value);
        }

        public static string PushToken
        {
            get => AppSettings.GetValueOrDefault(nameof(PushToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(PushToken), value);
        }

        public static DateTime PushTokenExpirationDate
        {
            // As with the access token, an unset expiry reads as the current UTC time.
            get => AppSettings.GetValueOrDefault(nameof(PushTokenExpirationDate), DateTime.UtcNow);
            set => AppSettings.AddOrUpdateValue(nameof(PushTokenExpirationDate), value);
        }
    }
}
