// Stand-in for Xamarin.Essentials: preferences, device, display, location, launcher, camera picker and app info,
// all read from the phone's state (the PHONE_* variables) at the moment the app asks.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static string File => Path.Combine(PhoneState.Data, "shared_prefs", "preferences.xml");

        static XElement Load() => System.IO.File.Exists(File) ? XElement.Load(File) : new XElement("map");

        public static string Get(string key, string defaultValue) =>
            Load().Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == key)?.Value ?? defaultValue;

        public static void Set(string key, string value)
        {
            var map = Load();
            map.Elements("string").Where(e => (string)e.Attribute("name") == key).Remove();
            // A null value is stored as an empty entry, which Get then returns as "" rather than
            // the default; Xamarin.Essentials removes the key instead.
            map.Add(new XElement("string", new XAttribute("name", key), value));
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            map.Save(File);
        }
    }

    public static class DeviceInfo
    {
        public static string Model => PhoneState.Get("PHONE_MODEL") ?? "Phone";
        public static string Manufacturer => PhoneState.Get("PHONE_BRAND") ?? "Generic";
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var s = (PhoneState.Get("PHONE_SCREEN") ?? "1080x2340@2.75").Split('x', '@');
                return new DisplayInfo(PhoneState.Number(s[0]), PhoneState.Number(s[1]), PhoneState.Number(s[2]));
            }
        }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
    }

    public enum GeolocationAccuracy { Best = 5 }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationAccuracy DesiredAccuracy { get; }
    }

    public class FeatureNotSupportedException : NotSupportedException { }
    public class FeatureNotEnabledException : InvalidOperationException { public FeatureNotEnabledException(string message) : base(message) { } }
    public class PermissionException : UnauthorizedAccessException { public PermissionException(string message) : base(message) { } }

    public static class Geolocation
    {
        static Location Read()
        {
            if (PhoneState.Get("PHONE_PERMISSION") == "denied") throw new PermissionException("LocationWhenInUse permission was not granted: Denied");
            var gps = PhoneState.Get("PHONE_LOCATION");
            if (gps == null) return null;
            var p = gps.Split(',');
            // Accuracy is always 10 here, whatever the request asks, whereas Xamarin.Essentials
            // reports the accuracy of the fix it gets.
            return new Location { Latitude = PhoneState.Number(p[0]), Longitude = PhoneState.Number(p[1]), Altitude = p.Length > 2 ? PhoneState.Number(p[2]) : (double?)null, Accuracy = 10 };
        }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Read());

        public static Task<Location> GetLocationAsync(GeolocationRequest request) =>
            Task.FromResult(Read() ?? throw new FeatureNotEnabledException("Location services are not enabled on device."));
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            // Nothing is opened: the VIEW intent is only recorded for the phone to print.
            PhoneState.Started.Add("start action=android.intent.action.VIEW data=" + uri);
            return Task.CompletedTask;
        }
    }

    public class FileResult
    {
        readonly string path;
        public FileResult(string path) { this.path = path; }
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(System.IO.File.OpenRead(path));
    }

    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync()
        {
            var path = PhoneState.Get("PHONE_CAMERA");
            // An unset or missing PHONE_CAMERA file gives null, which is what Xamarin.Essentials
            // returns when the user cancels the camera.
            return Task.FromResult(path != null && System.IO.File.Exists(path) ? new FileResult(path) : null);
        }
    }

    public static class AppInfo
    {
        public static string PackageName { get; internal set; }
    }
}

namespace Xamarin.Forms.Internals
{
    // The phone behind the stand-ins: its state, and what the app started or broadcast on it
    public static class PhoneState
    {
        public static readonly System.Collections.Generic.List<string> Started = new System.Collections.Generic.List<string>();

        public static string Get(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        public static double Number(string text) => double.Parse(text.Trim(), CultureInfo.InvariantCulture);

        public static string Data => Get("PHONE_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".termometro-phone");
    }
}
