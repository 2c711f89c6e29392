using System;
using System.Globalization;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// True while the picker's selected item is null, so its drop-down arrow shows.
    /// </summary>
    public class PickerNonSelectedConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null;
        }
    }
}
