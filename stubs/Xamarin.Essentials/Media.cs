// Stand-in for Xamarin.Essentials (MediaPicker, FileResult, Geolocation): the camera, the gallery and the GPS
// fix, as the host sets them.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Takes or picks a photo. The host sets NextPhotoPath to the file the next photo comes from (`camera FILE`);
    /// with none set the user cancels (null). Each photo uses the path up.
    /// </summary>
    public static class MediaPicker
    {
        public static string NextPhotoPath { get; set; }

        public static Task<FileResult> CapturePhotoAsync() => Task.FromResult(NextPhoto());

        public static Task<FileResult> PickPhotoAsync() => Task.FromResult(NextPhoto());

        static FileResult NextPhoto()
        {
            var path = NextPhotoPath;
            NextPhotoPath = null;
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new FileResult(path);
        }
    }

    /// <summary>
    /// A file the device hands over.
    /// </summary>
    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    /// <summary>
    /// The device's position: the one the host sets in Location, or null when it has no fix.
    /// </summary>
    public static class Geolocation
    {
        public static Location Location { get; set; }

        public static Task<Location> GetLocationAsync() => Task.FromResult(Location);
    }
}
