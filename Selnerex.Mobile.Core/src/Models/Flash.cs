using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A flash (field report) as it is posted; one that could not be sent waits on the device
    /// under FlashSqlId until the resend queue posts it.
    /// </summary>
    public class Flash
    {
        [PrimaryKey]
        public Guid FlashSqlId { get; set; }
        public int SqlId { get; set; }
        public Guid FlashId { get; set; }
        public Guid SyncId { get; set; }
        public int FlashTypeId { get; set; }
        public Guid PlannedAssetId { get; set; }
        public Guid? PartId { get; set; }
        public Guid ActivityId { get; set; }
        public string Title { get; set; }
        public string Observations { get; set; }
        public string Evaluation { get; set; }
        public string Comments { get; set; }
        public string Conclusions { get; set; }
        public string Recommendations { get; set; }
        public bool HasFile { get; set; }
        public Guid? FollowedFlashId { get; set; }
        public int? FollowedFlashTypeId { get; set; }
        public Guid? ClosedFlashId { get; set; }
        public int? ClosedFlashTypeId { get; set; }
        public DateTime? ClosedAt { get; set; }
        public Guid? RelatedRerId { get; set; }
        public int InspectionMethodId { get; set; }
        public int InspectionProgress { get; set; }
        public int? PriorityId { get; set; }
        public Guid ServiceLevelAgreementId { get; set; }
    }
}
