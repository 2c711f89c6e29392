/*
 * Activity type lookup row in SQLite, keyed by ActivityTypeId, with its display name.
 */
using SQLite;
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class ActivityType
    {
        [PrimaryKey]
        public Guid ActivityTypeId { get; set; }
        public string Name { get; set; }
    }
}
