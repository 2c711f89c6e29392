// Stand-in for Stormlion.PhotoBrowser: the browser shown is kept as Current so the host can print it.
using System;
using System.Collections.Generic;

namespace Stormlion.PhotoBrowser
{
    /// <summary>
    /// A full-screen photo viewer. Show puts it on screen (Current); Close takes it off.
    /// </summary>
    public class PhotoBrowser
    {
        public static PhotoBrowser Current { get; private set; }

        public List<Photo> Photos { get; set; }

        public Action<int> ActionButtonPressed { get; set; }

        public bool EnableGrid { get; set; }

        public void Show()
        {
            Current = this;
        }

        public static void Close()
        {
            Current = null;
        }
    }

    /// <summary>
    /// One photo of the browser, by its URL.
    /// </summary>
    public class Photo
    {
        public string URL { get; set; }
    }
}
