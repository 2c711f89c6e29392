using System;
using System.Globalization;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// True once the picker has a selected item, so the clear button shows in place of the arrow.
    /// </summary>
    public class PickerClearableConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }
    }
}
