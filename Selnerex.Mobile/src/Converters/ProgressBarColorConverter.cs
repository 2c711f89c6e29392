using System;
using System.Globalization;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Progress bar colour from a 0-100 progress: dark green once complete (the tile turns light
    /// green then), light green before.
    /// </summary>
    public class ProgressBarColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var progress = value == null ? 0 : System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return progress >= 100 ? ConverterColors.DarkGreen : ConverterColors.LightGreen;
        }
    }
}
