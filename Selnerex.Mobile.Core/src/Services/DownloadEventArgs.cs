/*
 * Event data for a finished download that tells handlers whether the file was saved.
 */
using System;

namespace Selnerex.Mobile.Core.Services
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;
        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
