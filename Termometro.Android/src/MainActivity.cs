/*
 * The Android entry activity. It starts Essentials, the current-activity plugin and Forms, then
 * registers the four Android services that shared code fetches through DependencyService. These
 * are registered before LoadApplication, so App and its pages can find them. It also turns the
 * permission dialog's answer into MainPage.isPermessiGpsGarantiti.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Plugin.CurrentActivity;
using Xamarin.Forms;

namespace Termometro.Droid
{
    [Activity(Label = "Room Temp", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            DependencyService.Register<Share_Droid>();
            DependencyService.Register<Version_Android>();
            DependencyService.Register<Battery_Droid>();
            DependencyService.Register<AppSettingsHelper_Droid>();

            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // This is true only if at least one result arrived and every one is Granted. Android
            // gives empty arrays when the request is cancelled, so that case counts as not
            // granted.
            MainPage.isPermessiGpsGarantiti = grantResults.Length > 0 && grantResults.All(g => g == Permission.Granted);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
