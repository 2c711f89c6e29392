using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Text colour of the status cell of a Gantt row, readable on the colour CellStatusStyleConverter
    /// gives it.
    /// </summary>
    public class CellTextStatusStyleConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConverterColors.TextOn(CellStatusStyleConverter.ColorOf(value as Activity));
        }
    }
}
