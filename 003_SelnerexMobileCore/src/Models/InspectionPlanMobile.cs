using System;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// The inspection plan of a planned asset in the shift: its counters and closing note.
    /// </summary>
    public class InspectionPlanMobile
    {
        public Guid PlannedAssetId { get; set; }
        public int Programmed { get; set; }
        public int Pending { get; set; }
        public int Accomplished { get; set; }
        public int RerNumber { get; set; }
        public int SlaNumber { get; set; }
        public string CloseShiftObservation { get; set; }
    }
}
