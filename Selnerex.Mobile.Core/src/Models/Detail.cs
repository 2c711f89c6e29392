/*
 * One flash entry in a control list: its number and date, an optional part, a description and
 * progress. It also holds the responsible contact, whether and by whom it was released, and the
 * release, observation and evaluation text.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class Detail
    {
        public Guid FlashId { get; set; }
        public string FlashNumber { get; set; }
        public DateTime FlashDate { get; set; }
        public Guid? PartId { get; set; }
        public string PartName { get; set; }
        public string Description { get; set; }
        public double Progress { get; set; }
        /// <summary>
        /// ResponsibleId is nullable, so Responsible may be null as well.
        /// </summary>
        public Guid? ResponsibleId { get; set; }
        public ProjectContactModel Responsible { get; set; }
        public bool IsReleased { get; set; }
        public ProjectContactModel ReleasedUser { get; set; }
        public string ReleaseObservation { get; set; }
        public string FlashObservations { get; set; }
        public string FlashEvaluation { get; set; }
    }
}
