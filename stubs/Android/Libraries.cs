// Stand-in for the Android-side libraries: AndroidX.Core (ActivityCompat, FileProvider), Plugin.CurrentActivity,
// Xamarin.Forms.Platform.Android (Forms, FormsAppCompatActivity), Xamarin.Essentials' Platform, and the ads namespace.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Internals;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        // The user answers the request with PHONE_PERMISSION; the answer reaches the activity later, on the main thread
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var granted = PhoneState.Get("PHONE_PERMISSION") != "denied";
            PhoneState.Started.Add("request permissions " + string.Join(",", permissions) + " -> " + (granted ? "granted" : "denied"));
            // Every permission in the request gets the same answer, and no dialog is shown as
            // Android would.
            var results = permissions.Select(p => granted ? Permission.Granted : Permission.Denied).ToArray();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        // The provider declared in the manifest for this authority, and its paths from Resources/xml
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var provider = Context.AndroidManifest.Descendants("provider").FirstOrDefault(p => (string)p.Attribute(android + "authorities") == authority)
                ?? throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            var resource = ((string)provider.Element("meta-data").Attribute(android + "resource")).Substring(1);
            // Only external-files-path roots are read; AndroidX's FileProvider also serves
            // files-path, cache-path, external-path and the other root kinds.
            foreach (var path in XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", resource + ".xml")).Elements("external-files-path"))
            {
                var root = Path.Combine(context.GetExternalFilesDir(null).AbsolutePath, (string)path.Attribute("path")) + "/";
                if (file.AbsolutePath.StartsWith(root))
                    return Android.Net.Uri.Parse("content://" + authority + "/" + (string)path.Attribute("name") + "/" + file.AbsolutePath.Substring(root.Length));
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
        }
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();
        public Activity Activity { get; private set; }
        public void Init(Activity activity, Bundle bundle) { Activity = activity; }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }
        /// <summary>
        /// Only the context is kept: none of Xamarin.Forms' real start-up, such as registering
        /// renderers, runs.
        /// </summary>
        public static void Init(Context activity, Bundle bundle) { Context = activity; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        protected void LoadApplication(Xamarin.Forms.Application application) { Xamarin.Forms.Application.Current = application; }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Context AppContext { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            AppContext = activity;
            AppInfo.PackageName = activity.PackageName;
        }
    }
}

namespace Android.Gms.Ads
{
    // Named in a using only: the ad network is not rebuilt
    static class Namespace { }
}
