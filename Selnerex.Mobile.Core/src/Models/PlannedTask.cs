/*
 * Carries one task of a planned activity: its text, its planned and real dates (each null when
 * unset), observations, status as id and object, integer progress, a short progress type and a
 * float weight.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class PlannedTask
    {
        public Guid PlannedTaskId { get; set; }
        public Guid PlannedActivityId { get; set; }
        public string Task { get; set; }
        public DateTime? PlannedStartDateTime { get; set; }
        public DateTime? PlannedEndDateTime { get; set; }
        public DateTime? RealStartDateTime { get; set; }
        public DateTime? RealEndDateTime { get; set; }
        public string Observations { get; set; }
        public short ProgressType { get; set; }
        public int? StatusId { get; set; }
        public Status Status { get; set; }
        public int Progress { get; set; }
        public float Weight { get; set; }
    }
}
