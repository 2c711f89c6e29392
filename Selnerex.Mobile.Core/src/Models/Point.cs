/*
 * Describes one measurement point: its ids, grid column and row, value, colour, status, optional
 * 3D coordinates and size, a measurement date and a nested position.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class Point
    {
        public Guid TmlPointId { get; set; }
        public string guid { get; set; }
        public string Col { get; set; }
        public string Row { get; set; }
        public string group { get; set; }
        /// <summary>
        /// value is a number while Value is text, and color and Color are also two separate
        /// members, so any code using them must pick the one whose case it means.
        /// </summary>
        public double value { get; set; }
        public string Value { get; set; }
        public string color { get; set; }
        public string PointStatus { get; set; }
        public double? X3d { get; set; }
        public double? Y3d { get; set; }
        public double? Z3d { get; set; }
        public Guid AssetId { get; set; }
        public Guid PlannedTmlId { get; set; }
        public string Color { get; set; }
        public DateTime? YearMeasurement { get; set; }
        public double? Size { get; set; }
        public string Observation { get; set; }
        public Position position { get; set; }
    }
}
