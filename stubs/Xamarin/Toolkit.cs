// Stand-in for Xamarin.CommunityToolkit: the CameraView, whose camera sees the image file named by PHONE_CAMERA.
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.CommunityToolkit.Extensions
{
    // Named in a using only: a namespace needs a type to exist
    static class Namespace { }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT { public static void Init() { } }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum CameraCaptureMode { Default, Photo, Video }

    public class MediaCapturedEventArgs : EventArgs
    {
        public MediaCapturedEventArgs(byte[] imageData, double rotation) { ImageData = imageData; Rotation = rotation; }
        public byte[] ImageData { get; }
        public double Rotation { get; }
    }

    public class CameraView : View
    {
        /// <summary>
        /// Kept but ignored here: Shutter always delivers a still image, even in Video mode.
        /// </summary>
        public CameraCaptureMode CaptureMode { get; set; }
        public event EventHandler<MediaCapturedEventArgs> MediaCaptured;
        public event EventHandler<string> MediaCaptureFailed;

        // The back camera's sensor lies sideways: the picture comes with a rotation of 90 degrees
        public void Shutter()
        {
            var path = PhoneState.Get("PHONE_CAMERA");
            Device.BeginInvokeOnMainThread(() =>
            {
                if (path == null || !File.Exists(path)) MediaCaptureFailed?.Invoke(this, "No camera image");
                else MediaCaptured?.Invoke(this, new MediaCapturedEventArgs(File.ReadAllBytes(path), 90));
            });
        }
    }
}
