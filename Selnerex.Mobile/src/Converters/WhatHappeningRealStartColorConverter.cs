using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Background of an equipment tile: ahead, delayed or on time against the planned start, grey
    /// while not started.
    /// </summary>
    public class WhatHappeningRealStartColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is WhatHappeningModel equipment
                ? ConverterColors.RealStart(equipment.PlannedStartDateTime, equipment.RealStartDateTime)
                : Color.White;
        }
    }
}
