// Stands in for ImageFromXamarinUI's CaptureImageAsync. The package reads the platform's rendering
// of the view; no renderer exists here, so the PNG is the view's size filled with its background.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace ImageFromXamarinUI
{
    /// <summary>
    /// Pictures of views.
    /// </summary>
    public static class VisualElementExtension
    {
        /// <summary>
        /// A PNG of the view: its size (its requested size before layout, at least 1x1), filled
        /// with backgroundColor, else the view's background, else white.
        /// </summary>
        public static Task<Stream> CaptureImageAsync(this VisualElement view, Color? backgroundColor = null)
        {
            int width = (int)Math.Max(1, view.Width > 0 ? view.Width : view.WidthRequest);
            int height = (int)Math.Max(1, view.Height > 0 ? view.Height : view.HeightRequest);
            var color = backgroundColor ?? (view.BackgroundColor.IsDefault ? Color.White : view.BackgroundColor);
            using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
            {
                surface.Canvas.Clear(new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255)));
                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                    return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
            }
        }
    }
}
