using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Background of an activity's real start and end cells in the Gantt list: ahead, delayed or
    /// on time against the planned start, grey while not started.
    /// </summary>
    public class ActivityRealStartColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Activity activity
                ? ConverterColors.RealStart(activity.PlannedStartDateTime, activity.RealStartDateTime)
                : Color.Transparent;
        }
    }
}
