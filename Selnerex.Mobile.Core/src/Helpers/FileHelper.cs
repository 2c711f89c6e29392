/*
 * Helpers for attachment files: they check and map MIME types, save and open files after a storage
 * permission check, fetch an image over HTTP as Base64 text, and read a stream into a byte array.
 * The save and open paths first await the matching PermissionsHelper check and do nothing when it
 * returns false. Exceptions on those paths are caught and dropped, so the caller gets no result
 * either way. ConvertImageURLToBase64 depends on GetImage, which yields null on any error, and
 * passes that on as a null result.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// The comparison is exact and case-sensitive, so "image/PNG" or null returns false.
        /// </summary>
        public static bool IsImageFile(string imageType)
        {
            return imageType == "image/gif" ||
                    imageType == "image/png" ||
                    imageType == "image/jpeg" ||
                    imageType == "image/jpg" ||
                    imageType == "image/bmp" ||
                    imageType == "image/webp";
        }

        /// <summary>
        /// Writes only when the write check returns true, which on Android 12 and up means the
        /// Media permission. Otherwise, and on any exception, it returns without writing.
        /// </summary>
        public static async Task SaveLocally(string fileName, byte[] data)
        {
            try
            {
                if (await PermissionsHelper.CheckAndRequestStorageWritePermission())
                {
                    Downloader.CreatedFileByBytes(data , fileName);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Because the method is async void, the caller cannot await the open or see whether it
        /// happened. The read permission check runs before the open.
        /// </summary>
        public static async void OpenFile(string fileName)
        {
            try
            {
                if (await PermissionsHelper.CheckAndRequestStorageReadPermission())
                {
                    Downloader.OpenFile(fileName);
                }
            }
            catch (Exception e)
            {

            }
        }

        public static string ConvertImageURLToBase64(string url)
        {
            try
            {
                var srt = new StringBuilder();
                // A null from GetImage makes imageBytes.Length throw, and the catch turns that
                // into a null return.
                byte[] imageBytes = GetImage(url);
                srt.Append(Convert.ToBase64String(imageBytes, 0, imageBytes.Length));
                return srt.ToString();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Downloads the URL synchronously and returns the whole body, or null when the request,
        /// the response or the read throws.
        /// </summary>
        private static byte[] GetImage(string url)
        {
            Stream stream = null;
            byte[] buf;

            try
            {
                var proxy = new WebProxy
                {
                };

                var request = (HttpWebRequest)WebRequest.Create(url);

                // GetResponse blocks until the server answers. An error status makes
                // HttpWebRequest throw, which ends in the null result.
                var response = (HttpWebResponse)request.GetResponse();
                stream = response.GetResponseStream();

                using (var reader = new BinaryReader(stream))
                {
                    // Reads exactly ContentLength bytes; when the server sends no length this is
                    // -1, and the body is then read to its end instead.
                    var lenght = (int)response.ContentLength;
                    if (lenght < 0)
                    {
                        using (var memory = new MemoryStream())
                        {
                            // CopyTo reads until the stream ends, so a reply with no
                            // Content-Length still yields all of its bytes.
                            stream.CopyTo(memory);
                            buf = memory.ToArray();
                        }
                    }
                    else
                    {
                        buf = reader.ReadBytes(lenght);
                    }
                    reader.Close();
                }
                stream.Close();
                response.Close();
            }
            catch (Exception exp)
            {
                buf = null;
            }
            return buf;
        }

        /// <summary>
        /// Maps a MIME type to the name of an attachment icon. Types are matched exactly, and
        /// anything not listed, null included, falls to the unknown icon.
        /// </summary>
        public static string SetSvgIcon(string fileAddMimeType)
        {
            switch (fileAddMimeType)
            {
                case "text/plain":
                    return "AttachmentTxt.svg";

                case "application/pdf":
                    return "AttachmentPdf.svg";

                case "image/gif":
                case "image/png":
                case "image/jpeg":
                case "image/bmp":
                case "image/webp":
                case "image/tiff":
                    return "AttachmentImage.svg";

                case "video/webm":
                case "video/ogg":
                case "video/mp4":
                case "video/avi":
                case "video/flv":
                case "video/mpeg":
                case "video/x-msvideo":
                    return "AttachmentVideo.svg";

                case "application/msword":
                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                case "application/vnd.openxmlformats-officedocument.wordprocessingml.template":
                case "application/vnd.ms-word.document.macroEnabled.12":
                case "application/x-abiword":
                    return "AttachmentDoc.svg";

                case "application/vnd.ms-excel":
                case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                case "application/vnd.openxmlformats-officedocument.spreadsheetml.template":
                case "application/vnd.ms-excel.sheet.macroEnabled.12":
                case "application/vnd.ms-excel.template.macroEnabled.12":
                case "application/vnd.ms-excel.addin.macroEnabled.12":
                case "application/vnd.ms-excel.sheet.binary.macroEnabled.12":
                    return "AttachmentXls";

                default:
                    return "AttachmentUnknown.svg";
            }
        }

        /// <summary>
        /// Sizes the array from stream.Length, so the stream must report its length. It fills the
        /// array with one Read call and then closes the stream the caller passed in.
        /// </summary>
        public static byte[] GetBytesFromStream(Stream stream)
        {
            if (stream == null) { return null; }
            var byteArrayFile = new byte[stream.Length];
            stream.Read(byteArrayFile, 0, (int)stream.Length);
            stream.Close();
            return byteArrayFile;
        }
    }
}
