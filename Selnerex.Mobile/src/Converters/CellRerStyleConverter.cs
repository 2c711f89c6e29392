using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Background of the RER count cell of a planned part: the RER red when it has open RERs,
    /// none otherwise (the row's selected state colours it then).
    /// </summary>
    public class CellRerStyleConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ColorOf(value);
        }

        internal static Color ColorOf(object value)
        {
            return value is PlannedActivity part && part.AmountRer > 0 ? ConverterColors.Rer : Color.Transparent;
        }
    }
}
