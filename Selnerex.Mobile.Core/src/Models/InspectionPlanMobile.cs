using System;
using System.Collections.Generic;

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
        public bool Stopped { get; set; }
        public List<ShiftObservation> CloseShiftObservation { get; set; }
    }

    /// <summary>
    /// A coordination note left when a shift closed.
    /// </summary>
    public class ShiftObservation
    {
        public DateTime Date { get; set; }
        public string Observation { get; set; }
    }
}
