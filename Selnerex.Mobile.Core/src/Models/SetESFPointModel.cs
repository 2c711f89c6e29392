/*
 * One measurement result for a point, kept in a local SQLite table through IDatabaseEntity. It
 * holds the result, a final thickness, an optional minimum and maximum, position data as text and
 * a type string.
 */
using System;
using Selnerex.Mobile.Core.Interfaces;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class SetESFPointModel : IDatabaseEntity
    {
        public Guid MeasurementPointId { get; set; }

        public Guid ESFId { get; set; }

        public double Result { get; set; }

        public double FinalThickness { get; set; }

        public DateTime DateMeasure { get; set; }

        public double? MinResult { get; set; }

        public double? MaxResult { get; set; }

        public string HorizontalPositionData { get; set; }

        public string VerticalPositionData { get; set; }
        
        public string ESF_Type { get; set; }
        
        #region SQLite members

        /// <summary>
        /// SQLite assigns Id on insert, so a new row holds 0 until it is saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsRetrusive { get; set; }

        #endregion
    }
}
