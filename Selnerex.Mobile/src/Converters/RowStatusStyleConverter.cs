using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Background of the plain cells of a Gantt row: green when the activity is finished, grey when
    /// not started, white otherwise.
    /// </summary>
    public class RowStatusStyleConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (ConverterColors.KindOf((value as Activity)?.Status?.Name))
            {
                case ConverterColors.StatusKind.Finished:
                    return ConverterColors.Finished;
                case ConverterColors.StatusKind.NotStarted:
                    return ConverterColors.NotStarted;
                default:
                    return Color.White;
            }
        }
    }
}
