using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Background of a measured value cell: the colour the server gives the reading against the
    /// minimum thickness (ColorMin, a hex string), white when it gives none.
    /// </summary>
    public class CellStyleConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ColorOf(value);
        }

        internal static Color ColorOf(object value)
        {
            var color = (value as RemainingLifePointValueModel)?.ColorMin;
            return string.IsNullOrWhiteSpace(color) ? Color.White : Color.FromHex(color);
        }
    }
}
