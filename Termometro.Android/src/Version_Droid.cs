using Xamarin.Forms;
using Android.Gms.Ads;
using Android.Content;
using Android.Provider;
using Android;
using Android.OS;
using Android.App;
using Application = Android.App.Application;
using Android.Net;
using Android.Content.PM;

namespace Termometro.Droid
{
    public class Version_Android : IAppVersion
    {
        /// <summary>
        /// Returns the user-visible version name from the manifest. Informazioni puts it into the
        /// disclaimer.
        /// </summary>
        public string GetVersion()
        {
            // returns the version that is in the apps manifest
            var context = Android.App.Application.Context;
            var pm = context.PackageManager;
            // Flags 0 are enough, since only the basic version fields are read.
            PackageInfo pi = pm.GetPackageInfo(context.PackageName, 0);

            return pi.VersionName;
        }

        /// <summary>
        /// Returns the integer build number from the manifest, which is separate from the version
        /// name.
        /// </summary>
        public int GetBuild()
        {
            // returns the version that is in the apps manifest
            var context = Android.App.Application.Context;
            var pm = context.PackageManager;
            PackageInfo pi = pm.GetPackageInfo(context.PackageName, 0);

            return pi.VersionCode;
        }

    }
}
