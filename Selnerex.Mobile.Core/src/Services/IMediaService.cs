/*
 * Helpers for image byte arrays: a synchronous resize to a given width and height, plus awaitable
 * compression to a destination path and an orientation change.
 */
using System.Threading.Tasks;
using SkiaSharp;

namespace Selnerex.Mobile.Core.Services
{
        public interface IMediaService 
        {
                byte[] ResizeImage(byte[] imageData, float width, float height);
                Task<byte[]> CompressImageAsync(byte[] imageData, string destinationPath, int compressionPercentage);
                Task<byte[]> ChangeOrientation(byte[] data, Enums.ImageOrientation orientation);
        }
}
