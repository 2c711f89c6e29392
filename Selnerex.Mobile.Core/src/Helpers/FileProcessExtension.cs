/*
 * Turns raw image bytes into a File record. SkiaSharp re-encodes the bytes either as WebP at
 * quality 100 or as JPEG at quality 50. The record is then filled with a name, MIME type, date,
 * detail and entity, and carries the encoded image both as bytes and as Base64 text.
 */
using System;
using Selnerex.Mobile.Core.Models;
using SkiaSharp;

namespace Selnerex.Mobile.Core.Helpers
{
    public abstract class FileProcessExtension
    {
        public File ProcessFile(byte[] bytesImage, string detail, string entity, string mimeType = null, string name = null,bool isWebp = false)
        {
            var encodingImage = isWebp ? EncodeLossy(bytesImage, 100) : EncodeJpg(bytesImage, 50);
            var fileEnd = isWebp ? ".webp" : ".jpg";
            // With isWebp the type is always image/webp. Otherwise a blank mimeType becomes
            // image/jpg, and any other value is kept as passed.
            mimeType = isWebp ? "image/webp" : string.IsNullOrWhiteSpace(mimeType) ? "image/jpg" : mimeType;

            // With no name given, the name is the current local time in general format plus the
            // extension. Data and BytesImage hold the same encoded bytes.
            return new File
            {
                App = 8,
                Name = string.IsNullOrWhiteSpace(name) ? DateTime.Now.ToString("G") + fileEnd : name,
                Detail = detail,
                Date = DateTime.Now,
                Data = Convert.ToBase64String(encodingImage),
                MimeType = mimeType,
                BytesImage = encodingImage,
                Entity = entity
            };
        }

        private static byte[] EncodeLossy(byte[] data, int quality = 100)
        {
            // SKBitmap.Decode returns null for bytes it cannot read, and the chained Encode call
            // then throws.
            return SKBitmap.Decode(data).Encode(SKEncodedImageFormat.Webp,quality).ToArray();
        }

        private static byte[] EncodeJpg(byte[] data, int quality = 50)
        {
            return SKBitmap.Decode(data).Encode(SKEncodedImageFormat.Jpeg, quality).ToArray();
        }
    }
}
