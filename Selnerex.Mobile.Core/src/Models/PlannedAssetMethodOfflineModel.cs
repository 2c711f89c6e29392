/*
 * Holds one planned asset method with its asset and project ids, grid cells and previous
 * measurements as TMLPoint lists, headers, coverage, planned TML and drafts. PlannedAssetMethodSql
 * has a matching string column for each member besides the three ids.
 */
using System;
using System.Collections.Generic;



namespace Selnerex.Mobile.Core.Models
{
    public class PlannedAssetMethodOfflineModel
    {
        public Guid PlannedAssetMethodId { get; set; }
        public Guid AssetId { get; set; }
        public Guid ProjectId { get; set; }
        public InspectionMethod InspectionMethod { get; set; }
        public List<TMLPoint> Cells { get; set; }
        public List<TMLPoint> PreviousMeasurements { get; set; }
        public List<ColHeader> ColHeaders { get; set; }
        public List<RowHeader> RowHeaders { get; set; }
        public Coverage Coverage { get; set; }
        public PlannedTmlModel PlannedTml { get; set; }
        public List <Draft> Drafts { get; set; }
    }
}
