using System;
using System.Collections.Generic;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// An inspection draft of a planned part; kept on the device until it is sent.
    /// </summary>
    public class Draft
    {
        [PrimaryKey]
        public Guid DraftId { get; set; }
        public Guid SyncId { get; set; }
        public DateTime DateTime { get; set; }
        public Guid PlannedAssetId { get; set; }
        public Guid PartId { get; set; }
        public int InspectionMethodId { get; set; }
        public string Evaluation { get; set; }
        public Guid UserId { get; set; }

        [Ignore]
        public List<File> Files { get; set; }

        [Ignore]
        public int FilesCount => Files?.Count ?? 0;

        [Ignore]
        public bool HasFiles => FilesCount > 0;
    }
}
