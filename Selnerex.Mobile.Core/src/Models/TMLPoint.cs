/*
 * TML point shapes: a full point with grid position, value, 3D coordinates and status, and an
 * update message that nests a lighter point with its color values.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class TMLPoint
    {
        public Guid tmlPointId { get; set; }
        public int col { get; set; }
        public int row { get; set; }
        public double? value { get; set; }
        public int pointStatus { get; set; }
        public double? x3d { get; set; }
        public double? y3d { get; set; }
        public double? z3d { get; set; }
        
        public Guid assetId { get; set; }

        public string color { get; set; }

        public DateTime? yearMeasurement { get; set; }
        public Guid ProjectId { get; set; }
        public Guid EquipmentId { get; set; }

        public Point Point { get; set; }
    }

    public class UpdateTMLPoint
    {
        public Guid plannedTmlId { get; set; }
        public Guid tmlPointId { get; set; }
        /// <summary>
        /// The payload nests twice: values.values holds the LightPoint, beside a list of color
        /// numbers.
        /// </summary>
        public TMLPointValues values { get; set; }

    }

    public class TMLPointValues
    {
        public LightPoint values { get; set; }

        /// <summary>
        /// Color here is a list of doubles, while TMLPoint.color is a string.
        /// </summary>
        public List<double> color { get; set; }
    }

    public class LightPoint
    {
        public double? value { get; set; }
        public Guid assetId { get; set; }
        public Guid tmlPointId { get; set; }
        public int col { get; set; }
        public int row { get; set; }
    }
}
