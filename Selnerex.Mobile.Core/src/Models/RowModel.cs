/*
 * Holds one row as a header string plus a name-to-value dictionary, raising PropertyChanged when
 * either property is replaced so listeners can react.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Selnerex.Mobile.Core.Models
{
    public class RowModel : INotifyPropertyChanged
    {
        private string _rowHeaderValues;
        public string RowHeaderValues
        {
            get { return _rowHeaderValues; }
            set
            {
                _rowHeaderValues = value;
                OnPropertyChanged(nameof(RowHeaderValues));
            }
        }
        Dictionary<String, object> _values { get; set; }
        /// <summary>
        /// Only assigning a new dictionary raises the event; adding, removing or changing entries
        /// in the existing one does not notify.
        /// </summary>
        public Dictionary<String, object> Values
        {
            get { return _values; }
            set
            {
                _values = value;
                OnPropertyChanged(nameof(Values));
            }
        }

        public RowModel()
        {
            // Values starts as an empty dictionary, never null, so callers can add entries at
            // once.
            Values = new Dictionary<String, Object>();
        }


        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
