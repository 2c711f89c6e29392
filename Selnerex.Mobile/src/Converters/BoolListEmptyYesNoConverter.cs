using System;
using System.Collections;
using System.Globalization;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// True when the bound list has at least one item; false when it is empty or null.
    /// </summary>
    public class BoolListEmptyYesNoConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable list && list.GetEnumerator().MoveNext();
        }
    }
}
