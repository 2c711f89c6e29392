// Stands in for: the Android head's IMediaService (absent from the repo): resizing, compressing and turning
// photos, through SkiaSharp.
using System.IO;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Services;
using SkiaSharp;
using Xamarin.Forms;

[assembly: Dependency(typeof(Selnerex.Mobile.Host.MediaService))]

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// Photos are decoded and written again as JPEG.
    /// </summary>
    public class MediaService : IMediaService
    {
        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            using (var original = SKBitmap.Decode(imageData))
            using (var resized = original.Resize(new SKImageInfo((int)width, (int)height), SKFilterQuality.High))
            {
                return Encode(resized, 100);
            }
        }

        /// <summary>
        /// A relative destination path is taken in the data folder.
        /// </summary>
        public async Task<byte[]> CompressImageAsync(byte[] imageData, string destinationPath, int compressionPercentage)
        {
            byte[] bytes;
            using (var bitmap = SKBitmap.Decode(imageData))
            {
                bytes = Encode(bitmap, compressionPercentage);
            }
            var path = Path.Combine(HostPlatform.DataDir, destinationPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            await File.WriteAllBytesAsync(path, bytes);
            return bytes;
        }

        /// <summary>
        /// Turns the pixels as an EXIF orientation tag of that value asks a viewer to show them.
        /// </summary>
        public Task<byte[]> ChangeOrientation(byte[] data, ImageOrientation orientation)
        {
            using (var source = SKBitmap.Decode(data))
            {
                var swap = orientation >= ImageOrientation.Transpose;
                var w = source.Width;
                var h = source.Height;
                using (var turned = new SKBitmap(swap ? h : w, swap ? w : h))
                using (var canvas = new SKCanvas(turned))
                {
                    switch (orientation)
                    {
                        case ImageOrientation.FlipHorizontal:
                            canvas.Scale(-1, 1, w / 2f, 0);
                            break;
                        case ImageOrientation.Rotate180:
                            canvas.RotateDegrees(180, w / 2f, h / 2f);
                            break;
                        case ImageOrientation.FlipVertical:
                            canvas.Scale(1, -1, 0, h / 2f);
                            break;
                        case ImageOrientation.Transpose:
                            canvas.RotateDegrees(90);
                            canvas.Scale(1, -1);
                            break;
                        case ImageOrientation.Rotate90:
                            canvas.Translate(h, 0);
                            canvas.RotateDegrees(90);
                            break;
                        case ImageOrientation.Transverse:
                            canvas.Translate(h, w);
                            canvas.Scale(1, -1);
                            canvas.RotateDegrees(90);
                            break;
                        case ImageOrientation.Rotate270:
                            canvas.Translate(0, w);
                            canvas.RotateDegrees(-90);
                            break;
                    }
                    canvas.DrawBitmap(source, 0, 0);
                    canvas.Flush();
                    return Task.FromResult(Encode(turned, 100));
                }
            }
        }

        static byte[] Encode(SKBitmap bitmap, int quality)
        {
            using (var image = SKImage.FromBitmap(bitmap))
            using (var encoded = image.Encode(SKEncodedImageFormat.Jpeg, quality))
            {
                return encoded.ToArray();
            }
        }
    }
}
