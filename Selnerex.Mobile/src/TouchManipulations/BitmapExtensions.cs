using System;
using System.IO;
using System.Reflection;
using SkiaSharp;

namespace Selnerex.Mobile.TouchManipulations
{
    /// <summary>
    /// Loads the bitmaps embedded in the app's assembly (the marks of NegativePage).
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// resourceID is the full resource name, e.g. "Selnerex.Mobile.Resources.poro.png", looked
        /// up in the assembly of type.
        /// </summary>
        public static SKBitmap LoadBitmapResource(Type type, string resourceID)
        {
            using (Stream stream = type.GetTypeInfo().Assembly.GetManifestResourceStream(resourceID))
            {
                return SKBitmap.Decode(stream);
            }
        }
    }
}
