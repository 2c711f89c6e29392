using System;
using System.Globalization;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Turns yes into no and back: shows an element while the bound flag is false.
    /// </summary>
    public class BoolToYesNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }
}
