// Stands in for SkiaSharp.Views.Forms' SKCanvasView: InvalidateSurface (and a new size) raise
// PaintSurface onto a real SKSurface as large as the view.
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// What PaintSurface draws on.
    /// </summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    /// <summary>
    /// A view the app draws on with SkiaSharp.
    /// </summary>
    public class SKCanvasView : View
    {
        public static readonly BindableProperty IgnorePixelScalingProperty =
            BindableProperty.Create(nameof(IgnorePixelScaling), typeof(bool), typeof(SKCanvasView), false);

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public bool IgnorePixelScaling
        {
            get { return (bool)GetValue(IgnorePixelScalingProperty); }
            set { SetValue(IgnorePixelScalingProperty, value); }
        }

        /// <summary>The surface's size in pixels: the view's size (its requested size before layout).</summary>
        public SKSize CanvasSize
        {
            get
            {
                var width = Width > 0 ? Width : Math.Max(WidthRequest, 0);
                var height = Height > 0 ? Height : Math.Max(HeightRequest, 0);
                return new SKSize((float)width, (float)height);
            }
        }

        /// <summary>
        /// Redraws: PaintSurface on a new surface of CanvasSize (nothing while that is empty).
        /// </summary>
        public void InvalidateSurface()
        {
            var size = CanvasSize;
            var info = new SKImageInfo((int)size.Width, (int)size.Height);
            if (info.Width <= 0 || info.Height <= 0)
                return;
            using (var surface = SKSurface.Create(info))
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }
}
