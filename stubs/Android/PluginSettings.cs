// Stand-in for Xam.Plugins.Settings (Plugin.Settings): a key/value store kept in settings.json in
// the app's folder, so values survive to the next launch. Writing null removes the key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        /// <summary>
        /// Keeps values in a JSON file and reloads it on every read; the Android plugin keeps them
        /// in the app's shared preferences.
        /// </summary>
        public static ISettings Current { get; } = new FileSettings(Path.Combine(AppContext.BaseDirectory, "settings.json"));
    }

    class FileSettings : ISettings
    {
        readonly string path;

        public FileSettings(string path) => this.path = path;

        Dictionary<string, string> Load() =>
            File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (this) return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            var value = GetValueOrDefault(key, (string)null);
            return value == null ? defaultValue : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (this)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
            return true;
        }

        public bool AddOrUpdateValue(string key, DateTime value) =>
            AddOrUpdateValue(key, value.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture));
    }
}
