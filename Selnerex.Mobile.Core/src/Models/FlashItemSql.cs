using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// Device copy of a FlashItem for offline lists: the columns it is searched by, and the whole
    /// item as JSON in FlashItemString.
    /// </summary>
    public class FlashItemSql
    {
        [PrimaryKey]
        public Guid FlashId { get; set; }
        public int FlashType { get; set; }
        public Guid EquipmentId { get; set; }
        public Guid ProjectId { get; set; }
        public string Name { get; set; }
        public string Tag { get; set; }
        public string FlashItemString { get; set; }
    }
}
