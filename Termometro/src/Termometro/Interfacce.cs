/*
 * Four platform contracts: battery temperature in degrees, app version and build number, the
 * location permission request and the settings screen, and sharing an image given as bytes.
 */
namespace Termometro
{
    // Implementate dalla parte Android e registrate nel DependencyService
    public interface IBattery
    {
        double getTemperature();
    }

    public interface IAppVersion
    {
        string GetVersion();
        int GetBuild();
    }

    public interface IAppSettingsHelper
    {
        void RequestGPS();
        void OpenAppSettings();
    }

    public interface IShare
    {
        void Share(byte[] imageData);
    }
}
