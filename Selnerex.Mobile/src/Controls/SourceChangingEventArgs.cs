using System;
using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Raised by SvgImageHelper when its Source is replaced; carries the new source.
    /// </summary>
    public class SourceChangingEventArgs : EventArgs
    {
        public SourceChangingEventArgs(ImageSource source)
        {
            Source = source;
        }

        public ImageSource Source { get; }
    }
}
