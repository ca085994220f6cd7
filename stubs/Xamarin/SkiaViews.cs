// Stand-in for SkiaSharp.Views.Forms: when its page is shown, the SKCanvasView paints on a real SkiaSharp surface
// of its requested size in pixels (times the screen's density).
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) { Surface = surface; Info = info; }
        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        internal void Paint()
        {
            var density = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
            var info = new SKImageInfo((int)(WidthRequest * density), (int)(HeightRequest * density));
            if (info.Width <= 0 || info.Height <= 0) return;
            using (var surface = SKSurface.Create(info))
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
        }
    }
}
