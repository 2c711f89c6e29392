// Stands in for ImageFromXamarinUI's CaptureImageAsync. The package reads the platform's rendering
// of the view; no renderer exists here, so the PNG is drawn from the view's own content: its visible
// labels and images, one under the other in the order of the layout, on the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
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
        /// A PNG of the view: each visible label's text and each image that can be read (at its requested
        /// size, else its own), stacked in layout order, filled with backgroundColor, else the view's
        /// background, else white; at least the view's size (its requested size before layout) and 1x1.
        /// </summary>
        public static async Task<Stream> CaptureImageAsync(this VisualElement view, Color? backgroundColor = null)
        {
            var parts = new List<(string Text, Label Label, SKBitmap Bitmap, int Width, int Height)>();
            await Collect(view, parts);
            int width = (int)Math.Max(1, Math.Max(view.Width > 0 ? view.Width : view.WidthRequest, parts.Select(p => p.Width).DefaultIfEmpty(0).Max()));
            int height = (int)Math.Max(1, Math.Max(view.Height > 0 ? view.Height : view.HeightRequest, parts.Sum(p => p.Height)));
            var color = backgroundColor ?? (view.BackgroundColor.IsDefault ? Color.White : view.BackgroundColor);
            using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
            {
                surface.Canvas.Clear(Sk(color));
                float y = 0;
                foreach (var part in parts)
                {
                    if (part.Bitmap != null)
                    {
                        surface.Canvas.DrawBitmap(part.Bitmap, new SKRect(0, y, part.Width, y + part.Height));
                        part.Bitmap.Dispose();
                    }
                    else
                    {
                        using (var paint = new SKPaint { TextSize = part.Height * 0.8f, IsAntialias = true, Color = Sk(part.Label.TextColor.IsDefault ? Color.Black : part.Label.TextColor) })
                            surface.Canvas.DrawText(part.Text, 0, y + part.Height * 0.8f, paint);
                    }
                    y += part.Height;
                }
                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                    return new MemoryStream(data.ToArray());
            }
        }

        private static async Task Collect(Element element, List<(string, Label, SKBitmap, int, int)> parts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is Label label && !string.IsNullOrEmpty(label.Text))
            {
                var size = label.FontSize > 0 ? label.FontSize : 14;
                parts.Add((label.Text, label, null, (int)(label.Text.Length * size * 0.6), (int)(size * 1.5)));
                return;
            }
            if (element is Image image && image.Source is StreamImageSource source)
            {
                using (var stream = await source.Stream(CancellationToken.None))
                {
                    var bitmap = stream == null ? null : SKBitmap.Decode(stream);
                    if (bitmap != null)
                        parts.Add((null, null, bitmap, (int)(image.WidthRequest > 0 ? image.WidthRequest : bitmap.Width), (int)(image.HeightRequest > 0 ? image.HeightRequest : bitmap.Height)));
                }
                return;
            }
            foreach (var child in element.LogicalChildren)
                await Collect(child, parts);
        }

        private static SKColor Sk(Color color) =>
            new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
    }
}
