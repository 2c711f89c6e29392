using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A follow-up (FC) flash of a service-level agreement, cached with the user's SLAs.
    /// </summary>
    public class FCModel
    {
        [PrimaryKey]
        public Guid FlashId { get; set; }
        public Guid FollowedFlashId { get; set; }
        public string Number { get; set; }
        public string Title { get; set; }
        public string Observations { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
