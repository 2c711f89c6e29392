using System;
using System.Globalization;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// False for a zero (or missing) count, true otherwise: hides the RER/SLA badges with no items.
    /// </summary>
    public class ZeroToBoolConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && System.Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
        }
    }
}
