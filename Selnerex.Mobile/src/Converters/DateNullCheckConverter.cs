using System;
using System.Globalization;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Shows a date as dd/MM/yyyy, or "-" when there is none yet.
    /// </summary>
    public class DateNullCheckConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : "-";
        }
    }
}
