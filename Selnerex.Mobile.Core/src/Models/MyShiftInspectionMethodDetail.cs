using System;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// One inspection method planned on a part in the user's shift, with its coverage and draft.
    /// </summary>
    public class MyShiftInspectionMethodDetail
    {
        public Guid PlannedAssetMethodId { get; set; }
        public Guid PlannedAssetId { get; set; }
        public Guid AssetId { get; set; }
        public string PartName { get; set; }
        public string Component { get; set; }
        public bool IsAccomplished { get; set; }
        public InspectionMethod InspectionMethod { get; set; }
        public Coverage Coverage { get; set; }
        public Draft DraftInViewMode { get; set; }
    }
}
