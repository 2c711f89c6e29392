using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Background of a repair's status cell: orange pending, yellow in process, blue finished,
    /// green released.
    /// </summary>
    public class CellStatusRepairControlConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is RERFlightInformationModel rer))
                return Color.Transparent;
            return ConverterColors.RepairStates[ConverterColors.RepairState(rer.IsReleased, rer.Progress)];
        }
    }
}
