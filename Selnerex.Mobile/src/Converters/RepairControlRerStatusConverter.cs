/*
 * Turns a repair flight model into the text shown for its status, using the state code that
 * ConverterColors.RepairState returns for its release flag and progress.
 */
using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Resources;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Status text of a repair (RER): pending, in process with its progress, finished or released.
    /// </summary>
    public class RepairControlRerStatusConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not an RER model, null included, shows as empty text.
            if (!(value is RERFlightInformationModel rer))
                return string.Empty;
            switch (ConverterColors.RepairState(rer.IsReleased, rer.Progress))
            {
                case 3:
                    return AppResources.Released;
                case 2:
                    return AppResources.Finished;
                case 1:
                    // The custom format 0 prints the progress with no decimals, rounding any
                    // fraction, and the invariant culture keeps its number formatting the same on
                    // every device.
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1:0}%", AppResources.InProcess, rer.Progress);
                // Any code other than 1, 2 or 3, including 0, falls through to Pending.
                default:
                    return AppResources.Pending;
            }
        }
    }
}
