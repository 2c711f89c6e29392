using System;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// The work shift an equipment is planned in.
    /// </summary>
    public class WorkShift
    {
        public Guid WorkShiftId { get; set; }
        public string WorkShiftName { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
    }
}
