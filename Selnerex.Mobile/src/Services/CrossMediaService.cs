/*
 * Takes a camera photo or picks one from the gallery, reads it fully into memory, reads its pixel
 * bounds with SkiaSharp, then has Context.MediaService resize and compress it under a directory
 * and name. Both public methods funnel into Process and turn cancels and failures into null.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Services;
using SkiaSharp;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// The camera and the gallery through the device: the photo is scaled to customPhotoSize percent of its size,
    /// compressed at compressionQuality and saved, by the platform's IMediaService. A cancelled photo gives null.
    /// </summary>
    public class CrossMediaService : ICrossMediaService
    {
        public async Task<byte[]> TakePhotoAsync(string directory, int customPhotoSize, int compressionQuality, string name = "name.png")
        {
            try
            {
                // Denied camera permission returns null before the camera opens.
                if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                    return null;
                return await Process(await MediaPicker.CapturePhotoAsync(), directory, name, customPhotoSize, compressionQuality);
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so callers see null for errors and cancels alike.
                Console.WriteLine(ex);
                return null;
            }
        }

        public async Task<byte[]> PickPhotoAsync(int customPhotoSize, int compressionQuality)
        {
            try
            {
                var photo = await MediaPicker.PickPhotoAsync();
                // photo?.FileName avoids a throw on a cancelled pick; Process then returns null.
                return await Process(photo, "images", photo?.FileName, customPhotoSize, compressionQuality);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        static async Task<byte[]> Process(FileResult photo, string directory, string name, int customPhotoSize, int compressionQuality)
        {
            if (photo == null)
                return null;
            byte[] bytes;
            using (var stream = await photo.OpenReadAsync())
            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory);
                bytes = memory.ToArray();
            }
            // Only the header is read for width and height; the same bytes then go to ResizeImage.
            var size = SKBitmap.DecodeBounds(bytes);
            // The target size is a percentage: 4000x3000 at customPhotoSize 50 gives 4000*50/100f
            // = 2000 by 3000*50/100f = 1500.
            var resized = Context.MediaService.ResizeImage(bytes, size.Width * customPhotoSize / 100f, size.Height * customPhotoSize / 100f);
            return await Context.MediaService.CompressImageAsync(resized, Path.Combine(directory, name), compressionQuality);
        }
    }
}
