/*
 * Notification row stored in SQLite under FlashId, with display strings formatted in local time
 * and unstored follow-ups and attachments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class SlaNotificationItem
    {
        [PrimaryKey]
        public Guid FlashId { get; set; }
        public string Number { get; set; }
        public string Title { get; set; }
        public string EquipmentTag { get; set; }
        public string EquipmentName { get; set; }
        public string PartName { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Converts to local time and formats as dd-MM-yyyy / HH:mm; the planned dates below show
        /// "-" when unset.
        /// </summary>
        public string DateString => Date.ToLocalTime().ToString("dd-MM-yyyy / HH:mm");
        public DateTime? PlannedStartDateTime { get; set; }
        public string PlannedStartDateString
            => PlannedStartDateTime.HasValue ? $"{PlannedStartDateTime.Value.ToLocalTime():dd-MMM-yyyy / HH:mm} hrs" : "-";
        public DateTime? PlannedEndDateTime { get; set; }
        public string PlannedEndDateString
            => PlannedEndDateTime.HasValue ? $"{PlannedEndDateTime.Value.ToLocalTime():dd-MMM-yyyy / HH:mm} hrs" : "-";
        public string Ambit { get; set; }
        public string Observation { get; set; }
        public Guid? PlannedAssetId { get; set; }
        public Guid? PartId { get; set; }

        /// <summary>
        /// IsSLA is not a column, so it reads false after loading from SQLite.
        /// </summary>
        [Ignore]
        public bool IsSLA { get; set; }
        /// <summary>
        /// Defaults to true, so a new item starts unread and is drawn at full opacity, then at 0.4
        /// once read.
        /// </summary>
        public bool NotRead { get; set; } = true;

        [Ignore]
        public double OpacityNotification => NotRead ? 1 : 0.4;

        [Ignore]
        public List<FCModel> FollowingAndControls { get; set; }

        [Ignore]
        public bool HasFCs => FollowingAndControls != null && FollowingAndControls.Any();

        [Ignore]
        public ObservableCollection<File> Attachments { get; set; }

        [Ignore]
        public bool EmptyMessageAttachmentIsVisible => Attachments == null || !Attachments.Any();

        /// <summary>
        /// True when Attachments holds at least one item; false for null or empty.
        /// </summary>
        [Ignore]
        public bool EmptyAttachment => !EmptyMessageAttachmentIsVisible;
    }
}
