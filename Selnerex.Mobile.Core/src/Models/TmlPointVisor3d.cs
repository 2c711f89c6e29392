/*
 * Describes TML points for a 3D viewer: positions, colors and sizes as lists, a matrix string,
 * per-point values and the planned TML rows and cols.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selnerex.Mobile.Core.Models
{
    public class TmlPointVisor3d
    {
        /// <summary>
        /// Positions and sizes are nullable decimals, so individual entries may be null.
        /// </summary>
        public List<Decimal?> positions { get; set; }

        public List<string> color { get; set; }

        public List<Decimal?> size { get; set; }
        public string matrix { get; set; }
        public List<TmlPointVisor3dValue> values { get; set; }
        public PlannedTmlModel plannedTml { get; set; }


    }


    public class TmlPointVisor3dValue
    {
        /// <summary>
        /// index is a public field rather than a property; Newtonsoft still serializes public
        /// fields by default.
        /// </summary>
        public int index;
        public double? value { get; set; }
        public Guid assetId { get; set; }
        public Guid tmlPointId { get; set; }
        public int col { get; set; }
        public int row { get; set; }

        public string Name { get; set; }
        public Guid PlannedTmlId { get; set; }

        public string Color { get; set; }
    }

    public class PlannedTmlModel
    {
        public int rows { get; set; }
        public int cols { get; set; }
        public Guid plannedTmlId { get; set; }
    }
}
