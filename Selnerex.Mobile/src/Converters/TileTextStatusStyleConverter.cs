using System;
using System.Globalization;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Text colour of an equipment tile: greyed out while its status is not started, black
    /// otherwise.
    /// </summary>
    public class TileTextStatusStyleConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = (value as WhatHappeningModel)?.Status?.Name;
            return ConverterColors.KindOf(status) == ConverterColors.StatusKind.NotStarted ? Color.Gray : Color.Black;
        }
    }
}
