using Android.Content;
using Android.OS;

namespace Termometro.Droid
{
    public class Battery_Droid : IBattery
    {
        // Temperatura della batteria in gradi (Android la dà in decimi)
        public double getTemperature()
        {
            var filtro = new IntentFilter(Intent.ActionBatteryChanged);
            // With a null receiver this only returns the sticky battery intent, so nothing stays
            // registered.
            var batteria = Android.App.Application.Context.RegisterReceiver(null, filtro);

            // The extra is in tenths, so 253 becomes 25.3. A missing extra gives 0.0.
            return batteria.GetIntExtra(BatteryManager.ExtraTemperature, 0) / 10.0;
        }
    }
}
