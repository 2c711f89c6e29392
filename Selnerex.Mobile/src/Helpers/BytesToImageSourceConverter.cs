using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Selnerex.Mobile.Helpers
{
    /// <summary>
    /// Shows image bytes (a photo taken or a downloaded file) in an Image; no bytes, no image.
    /// </summary>
    public class BytesToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is byte[] bytes) || bytes.Length == 0)
                return null;
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
