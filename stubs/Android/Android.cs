// Stand-in for the Android platform (Mono.Android): the context, intents, package manager, storage and battery
// of the phone behind it (the PHONE_* variables). What the app starts or broadcasts is kept for the phone to print.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Xamarin.Forms.Internals;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
        }
    }
}

namespace Android.App
{
    public static class Application
    {
        public static Android.Content.Context Context { get; internal set; }
    }

    public class Activity : Android.Content.Context
    {
        /// <summary>
        /// The base OnCreate does nothing here, whereas on Android an activity that does not call
        /// it fails with SuperNotCalledException.
        /// </summary>
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, NewTask = 0x10000000, ClearWhenTaskReset = 0x80000 }

    public class Context
    {
        // The app's AndroidManifest.xml, copied beside the build output
        internal static XElement AndroidManifest => XElement.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        public PackageManager PackageManager => new PackageManager();
        public string PackageName => (string)AndroidManifest.Attribute("package");

        /// <summary>
        /// The path is only built under PHONE_DATA and the directory is not created, whereas
        /// Android creates it before returning it.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(Path.Combine(PhoneState.Data, "Android", "data", PackageName, "files", type ?? ""));

        /// <summary>
        /// Neither call delivers the intent, unlike Android: each only records its text in
        /// PhoneState.Started for the phone to print.
        /// </summary>
        public void SendBroadcast(Intent intent) => PhoneState.Started.Add("broadcast " + intent);
        public void StartActivity(Intent intent) => PhoneState.Started.Add("start " + intent);

        // Only the sticky battery intent is served
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            // The receiver is never registered or called, unlike Android; the intent returned
            // carries only the temperature extra, in tenths of a degree, e.g. PHONE_BATTERY unset
            // gives 30 * 10 = 300.
            if (filter.Action != Intent.ActionBatteryChanged) return null;
            var battery = new Intent(Intent.ActionBatteryChanged);
            battery.PutExtra(Android.OS.BatteryManager.ExtraTemperature, (int)Math.Round(PhoneState.Number(PhoneState.Get("PHONE_BATTERY") ?? "30") * 10));
            return battery;
        }
    }

    public class BroadcastReceiver { }

    public class IntentFilter
    {
        public IntentFilter(string action) { Action = action; }
        public string Action { get; }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        string type;
        Android.Net.Uri data;
        ActivityFlags flags;

        public Intent(string action) { Action = action; }
        public string Action { get; }

        public Intent SetData(Android.Net.Uri uri) { data = uri; return this; }
        public Intent SetType(string type) { this.type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { this.flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { this.flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, Android.Net.Uri value) { extras[name] = value; return this; }
        /// <summary>
        /// An extra of another type makes the cast throw, where Android's getIntExtra returns the
        /// default.
        /// </summary>
        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var v) ? (int)v : defaultValue;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.extras[ExtraIntent] = target;
            chooser.extras[ExtraTitle] = title;
            return chooser;
        }

        public override string ToString() =>
            "action=" + Action + (type != null ? " type=" + type : "") + (data != null ? " data=" + data : "") + (flags != 0 ? " flags=" + flags : "")
            + (extras.Count > 0 ? " extras={" + string.Join(", ", extras.Select(e => e.Key + "=" + (e.Value is Intent i ? "[" + i + "]" : e.Value))) + "}" : "");
    }
}

namespace Android.Content.Res
{
    // Named in a using only: a namespace needs a type to exist
    static class Namespace { }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class PackageManager
    {
        static readonly System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var manifest = Android.Content.Context.AndroidManifest;
            // A foreign package name throws InvalidOperationException here rather than
            // PackageManager.NameNotFoundException; the flags are ignored.
            if ((string)manifest.Attribute("package") != packageName) throw new InvalidOperationException("NameNotFoundException: " + packageName);
            return new PackageInfo { VersionName = (string)manifest.Attribute(android + "versionName"), VersionCode = (int)manifest.Attribute(android + "versionCode") };
        }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public static class BatteryManager
    {
        public const string ExtraTemperature = "temperature";
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(PhoneState.Data, type));
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }

    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new Uri(text);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => text;
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Java.IO
{
    public class File
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public bool IsAbsolute => System.IO.Path.IsPathRooted(path);
    }
}

namespace Java.Lang
{
    // Named in a using only: a namespace needs a type to exist
    static class Namespace { }
}
