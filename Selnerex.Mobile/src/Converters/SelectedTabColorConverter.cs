using System;
using System.Globalization;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Text colour of a filter tab: the app's primary colour when selected, grey otherwise.
    /// </summary>
    public class SelectedTabColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && selected ? ConverterColors.Primary : Color.Gray;
        }
    }
}
