/*
 * Gathers what belongs to one planned asset method: grid cells, previous measurements and headers,
 * sketches, nominal values, coverage, the planned TML, the asset, drafts and the inspection
 * method.
 */
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class PlannedAssetMethodDetail
    {
        public List <Cell> Cells { get; set; }
        public List <Cell> PreviousMeasurements { get; set; }
        public List <ColHeader> ColHeaders { get; set; }
        public List <RowHeader> RowHeaders { get; set; }
        public List<Models.File> Sketchs { get; set; }
        public NominalsInput Nominals { get; set; }
        public Coverage Coverage { get; set; }
        public PlannedTml PlannedTml { get; set; }
        public Asset Asset { get; set; }
        public List <Draft> Drafts { get; set; }
        public InspectionMethod InspectionMethod { get; set; }
    }
}
