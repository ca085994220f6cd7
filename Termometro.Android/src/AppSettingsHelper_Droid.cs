/*
 * Android side of IAppSettingsHelper. It asks the user for fine and coarse location through the
 * current activity, and it opens this package's system details screen as a new task.
 */
using Android;
using Android.Content;
using Android.Provider;
using AndroidX.Core.App;
using Plugin.CurrentActivity;

namespace Termometro.Droid
{
    public class AppSettingsHelper_Droid : IAppSettingsHelper
    {
        public void RequestGPS()
        {
            // The request code is 0. The answer comes back in
            // MainActivity.OnRequestPermissionsResult.
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity,
                new string[] { Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation }, 0);
        }

        // Apre la schermata delle impostazioni dell'app
        public void OpenAppSettings()
        {
            var context = Android.App.Application.Context;
            var intent = new Intent(Settings.ActionApplicationDetailsSettings);
            intent.SetData(Android.Net.Uri.Parse("package:" + context.PackageName));
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
