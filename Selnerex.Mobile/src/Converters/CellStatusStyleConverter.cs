using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Background of the status cell of a Gantt row: dark green finished, light green in progress,
    /// light grey not started, none without a status.
    /// </summary>
    public class CellStatusStyleConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ColorOf(value as Activity);
        }

        internal static Color ColorOf(Activity activity)
        {
            switch (ConverterColors.KindOf(activity?.Status?.Name))
            {
                case ConverterColors.StatusKind.Finished:
                    return ConverterColors.DarkGreen;
                case ConverterColors.StatusKind.InProgress:
                    return ConverterColors.LightGreen;
                case ConverterColors.StatusKind.NotStarted:
                    return ConverterColors.LightGray;
                default:
                    return Color.Transparent;
            }
        }
    }
}
