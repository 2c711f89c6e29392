/*
 * A progress row for one piece of equipment: name, tag, area, family, status, progress type, two
 * counts, and planned and real start and end times. The area, family, status and planned asset ids
 * are nullable.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class WhatHappeningModel
    {
        public Guid EquipmentId { get; set; }

        public string Name { get; set; }

        public string Tag { get; set; }

        public Area Area { get; set; }

        public Guid? AreaId { get; set; }

        public EquipmentType Family { get; set; }

        public Guid? FamilyId { get; set; }

        public double Progress { get; set; }

        /// <summary>
        /// Progress is a percentage, and dividing by 100 gives a bar fraction, so 75 becomes 0.75.
        /// </summary>
        public double ProgressToBar => Progress/100;

        public double CountRer { get; set; }

        public double CountSla { get; set; }

        public Guid? PlannedAsssetId { get; set; }

        public Status Status { get; set; }
        public int? StatusId { get; set; }

        public DateTime? PlannedEndDateTime { get; set; }

        public DateTime? PlannedStartDateTime { get; set; }

        public DateTime? RealEndDateTime { get; set; }

        public DateTime? RealStartDateTime { get; set; }

        public ProgressTypeModel ProgressType { get; set; }
    }
}
