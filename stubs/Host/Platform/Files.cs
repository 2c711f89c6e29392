// Stands in for: the Android head's IFilePlatformService and IDownloader (absent from the repo): files written
// into the data folder (Documents, Pictures, Download) and "opened" by telling the screen.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(Selnerex.Mobile.Host.FilePlatformService))]
[assembly: Dependency(typeof(Selnerex.Mobile.Host.Downloader))]

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// Saves texts, pictures and documents in folders of the data folder.
    /// </summary>
    public class FilePlatformService : IFilePlatformService
    {
        internal static string Folder(string name)
        {
            var folder = Path.Combine(HostPlatform.DataDir, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public Task SaveFileText(string _name, string _data)
        {
            return File.WriteAllTextAsync(Path.Combine(Folder("Documents"), _name), _data);
        }

        public async Task SavePicture(string name, byte[] data)
        {
            var path = Path.Combine(Folder("Pictures"), name);
            await File.WriteAllBytesAsync(path, data);
            HostPlatform.Report("saved picture " + path);
        }

        public async Task SaveDocumentAndOpen(string name, MemoryStream data)
        {
            var path = Path.Combine(Folder("Documents"), name.Replace(':', '_'));
            await File.WriteAllBytesAsync(path, data.ToArray());
            HostPlatform.Report("opened " + path);
        }
    }

    /// <summary>
    /// Writes and downloads files into Download; OnFileDownloaded is raised on the main thread, as the download
    /// manager's broadcast arrives there.
    /// </summary>
    public class Downloader : IDownloader
    {
        static readonly HttpClient Http = new HttpClient();

        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public void CreatedFileByBytes(byte[] bytes, string name)
        {
            var path = Path.Combine(FilePlatformService.Folder("Download"), name);
            File.WriteAllBytes(path, bytes);
            HostPlatform.Report("saved " + path);
        }

        public void OpenFile(string fileName)
        {
            var path = Path.Combine(FilePlatformService.Folder("Download"), fileName);
            HostPlatform.Report(File.Exists(path) ? "opened " + path : "no file to open: " + path);
        }

        public void DownloadFile(string url, string fileName)
        {
            Task.Run(async () =>
            {
                var saved = false;
                try
                {
                    var bytes = await Http.GetByteArrayAsync(url);
                    await File.WriteAllBytesAsync(Path.Combine(FilePlatformService.Folder("Download"), fileName), bytes);
                    saved = true;
                }
                catch (Exception)
                {
                }
                Device.BeginInvokeOnMainThread(() => OnFileDownloaded?.Invoke(this, new DownloadEventArgs(saved)));
            });
        }
    }
}
