/*
 * Models one grid cell that SQLite persists as a row keyed by TmlPointId, carrying its column and
 * row position, point identifiers, status, optional 3D coordinates and text fields. Only Value
 * notifies listeners when set, so a bound view refreshes on Value changes but not on changes to
 * any other property.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices; 
using Selnerex.Mobile.Core.Enums;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class Cell : INotifyPropertyChanged
    {
        public int Col { get; set; }
        public int Row { get; set; }

        /// <summary>
        /// Excluded from the table and recomputed from Col on each read, so Col 7 gives "7".
        /// </summary>
        [Ignore]
        public string ColString => Col.ToString();

        private string _value { get; set; }

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
                // Raises the event on every set, even when the new text equals the old.
                OnPropertyChanged($"{nameof(Value)}");
            }
        }

        [PrimaryKey]
        public Guid TmlPointId { get; set; }
        public Guid PlannedTmlId { get; set; }
        public Guid? PlannedAssetMethodDetailId { get; set; }
        public TmlPointStatus PointStatus { get; set; }

        public decimal? X3d { get; set; }
        public decimal? Y3d { get; set; }
        public decimal? Z3d { get; set; }

        public string Type { get; set; }
        public string Observation { get; set; }
        public string YearMeasurement { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Yields null when Value is null.
        /// </summary>
        public override string ToString() => Value?.ToString(System.Globalization.CultureInfo.CurrentCulture);

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
