using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Text colour readable on the background of a cell: a planned part's RER cell
    /// (CellRerStyleConverter) or a measured value cell (CellStyleConverter).
    /// </summary>
    public class CellStyleTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var background = value is PlannedActivity ? CellRerStyleConverter.ColorOf(value) : CellStyleConverter.ColorOf(value);
            return ConverterColors.TextOn(background);
        }
    }
}
