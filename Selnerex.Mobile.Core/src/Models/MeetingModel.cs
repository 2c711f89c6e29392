using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A meeting of a project and its items.
    /// </summary>
    public class MeetingModel
    {
        public Guid MeetingId { get; set; }
        public Guid ProjectId { get; set; }
        public string Name { get; set; }
        public DateTime? DateTime { get; set; }
        public List<MeetingItemModel> MeetingItems { get; set; }
    }

    /// <summary>
    /// An item discussed in a meeting; commitments hang from it.
    /// </summary>
    public class MeetingItemModel
    {
        public Guid MeetingItemId { get; set; }
        public Guid MeetingId { get; set; }
        public string Description { get; set; }
    }
}
