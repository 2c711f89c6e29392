/*
 * Stores one planned asset method as a single SQLite row keyed by PlannedAssetMethodId. The asset
 * and project ids are kept as Guids, and each list or nested object sits in a string column, so
 * SQLite sees those only as text.
 */
using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class PlannedAssetMethodSql
    {
        [PrimaryKey]
        public Guid PlannedAssetMethodId { get; set; }
        public Guid AssetId { get; set; }
        public Guid ProjectId { get; set; }
        public string InspectionMethodString { get; set; }
        public string CellsString { get; set; }
        public string ColHeaderString { get; set; }
        public string RowHeaderString { get; set; }
        public string DraftString { get; set; }
        public string PreviousMeasurementString { get; set; }
        public string CoverageString { get; set; }
        public string PlannedTmlString { get; set; }
    }
}
