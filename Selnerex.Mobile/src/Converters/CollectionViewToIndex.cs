using System;
using System.Globalization;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// Numbers a row: the 1-based position of the bound item in the items of the list passed as
    /// the converter parameter; empty when the item is not in it.
    /// </summary>
    public class CollectionViewToIndex : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is ItemsView list && list.ItemsSource != null)
            {
                var position = 0;
                foreach (var item in list.ItemsSource)
                {
                    position++;
                    if (Equals(item, value))
                        return position.ToString(CultureInfo.InvariantCulture);
                }
            }
            return string.Empty;
        }
    }
}
