/*
 * Creates a file from bytes, opens a file by name, or downloads one from a url. It also exposes an
 * OnFileDownloaded event for subscribers.
 */
using System;

namespace Selnerex.Mobile.Core.Services
{
    public interface IDownloader
    {
        void CreatedFileByBytes(byte[] bytes, string name);

        void OpenFile(string fileName);

        void DownloadFile(string url, string fileName);

        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
