// Stand-in for Mono.Android, the Android device API: only the members VallaRen calls, plus the
// part the host (Android itself) uses to start an activity and hand it a new Intent.
// It posts no real notification; NotificationManager keeps what was posted so it can be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public class Activity : Context
    {
        static readonly Dictionary<Type, Activity> running = new Dictionary<Type, Activity>();

        public Intent Intent { get; set; }
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public int ThemeResId { get; private set; }

        public void SetTheme(int resid) => ThemeResId = resid;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnNewIntent(Intent intent) { }

        /// <summary>Creates the activity the Intent names and runs its create, as Android does.</summary>
        public static Activity Start(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            Application.Context = activity;
            running[intent.ComponentType] = activity;
            activity.OnCreate(null);
            return activity;
        }

        /// <summary>Hands a new Intent to a running single-top activity, or starts one.</summary>
        public static Activity Deliver(Intent intent)
        {
            var attribute = intent.ComponentType.GetCustomAttribute<ActivityAttribute>();
            // Only LaunchMode decides reuse here; the Intent's flags are not read, whereas on
            // Android ClearTop also changes which instance gets the Intent.
            if (running.TryGetValue(intent.ComponentType, out var activity) && attribute?.LaunchMode == LaunchMode.SingleTop)
            {
                activity.OnNewIntent(intent);
                return activity;
            }
            return Start(intent);
        }
    }

    public class Service : Context { }

    public static class Application
    {
        public static Context Context { get; set; } = new Context();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
    }

    public enum NotificationImportance { Default = 3 }

    public enum NotificationVisibility { Private = 0 }

    [Flags]
    public enum PendingIntentFlags { Immutable = 67108864 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
    }

    public class Notification
    {
        public string ChannelId { get; private set; }
        public int SmallIcon { get; private set; }
        public Android.Graphics.Bitmap LargeIcon { get; private set; }
        public string ContentTitle { get; private set; }
        public string ContentText { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public bool AutoCancel { get; private set; }

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }
            public Builder(Context context, string channelId) => notification.ChannelId = channelId;

            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) { notification.LargeIcon = icon; return this; }
            public Builder SetContentTitle(string title) { notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { notification.ContentText = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Notification Build() => notification;
        }
    }

    /// <summary>The device's notification shade: channels created and notifications posted by id.</summary>
    public class NotificationManager
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // A second channel with a known id is dropped whole; Android keeps the old one but
            // takes the new name and description.
            if (!channels.ContainsKey(channel.Id))
                channels[channel.Id] = channel;
        }

        public NotificationChannel GetNotificationChannel(string id) => channels.GetValueOrDefault(id);

        public void Notify(int id, Notification notification) => posted[id] = notification;

        public Notification GetActiveNotification(int id) => posted.GetValueOrDefault(id);
    }

    public class PendingIntent
    {
        PendingIntent(Intent intent) => Intent = intent;

        public Intent Intent { get; }

        /// <summary>
        /// Request code and flags are ignored and each call gives a new PendingIntent; Android
        /// returns the existing one for the same request code and an equal Intent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        /// <summary>What a tap on the notification does: the activity gets the Intent.</summary>
        public void Send() => Activity.Deliver(Intent);
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";
        static readonly Android.App.NotificationManager notificationManager = new Android.App.NotificationManager();

        /// <summary>
        /// Any name but the notification service gives null here; Android returns its other
        /// services too.
        /// </summary>
        public object GetSystemService(string name) => name == NotificationService ? notificationManager : null;

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => PackageManager.Manifest.Root.Attribute("package")?.Value;
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 67108864 }

    public class Intent
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(Context packageContext, Type type) => ComponentType = type;

        public Type ComponentType { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.GetValueOrDefault(name);
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    [Flags]
    public enum PackageInfoFlags { }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    /// <summary>Reads the app's AndroidManifest.xml, which the build places beside the app.</summary>
    public class PackageManager
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        internal XDocument Manifest => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var root = Manifest.Root;
            // An unknown package throws InvalidOperationException, where Android throws
            // PackageManager.NameNotFoundException.
            if (root.Attribute("package")?.Value != packageName)
                throw new InvalidOperationException("package not installed: " + packageName);
            return new PackageInfo { PackageName = packageName, VersionName = root.Attribute(android + "versionName")?.Value };
        }
    }
}

namespace Android.Content.Res
{
    public class Resources { }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at API 28 whatever the machine; Android reports the device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Sdk => ((int)SdkInt).ToString();
        }
    }
}

namespace Android.Views
{
    public enum WindowFeatures { ActionBar = 8 }

    public class Window
    {
        public List<WindowFeatures> Features { get; } = new List<WindowFeatures>();
        public bool RequestFeature(WindowFeatures featureId) { Features.Add(featureId); return true; }
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        public int ResourceId { get; set; }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Reads no image, only records the id; Android decodes the resource's pixels.
        /// </summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap { ResourceId = id };
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }

        public static int Error(string tag, string msg)
        {
            Console.WriteLine("E/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Widget
{
    public class TextView
    {
        public TextView(Android.Content.Context context) { }
        public bool IsSingleLine { get; private set; }
        /// <summary>
        /// LineCount is -1 until SetLines and then the number given; on Android it is the number of
        /// laid-out lines of text, which SetLines does not set.
        /// </summary>
        public int LineCount { get; private set; } = -1;
        public void SetSingleLine(bool singleLine) => IsSingleLine = singleLine;
        public void SetLines(int lines) => LineCount = lines;
    }
}
