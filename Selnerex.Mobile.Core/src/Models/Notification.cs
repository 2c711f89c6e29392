/*
 * Defines three notification shapes. Notification is a SQLite row whose display strings are built
 * from related objects; members marked Ignore are not stored as columns, and those marked
 * JsonIgnore are left out of JSON. NotificationPost is a flat shape with non-nullable progress,
 * coordinates and PlannedActivityId. NotificationSent pairs the notification and sync ids with the
 * related asset, task and activity objects.
 */
using System;
using Selnerex.Mobile.Core.Services;
using Newtonsoft.Json;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class Notification
    {
        private DateTime _dateTime;

        public Guid NotificationId { get; set; }

        [Ignore]
        public Employee User { get; set; }

        /// <summary>
        /// Falls back to a fixed placeholder when User is null. Otherwise it joins name and surname
        /// with one space, and because a null part concatenates as empty, a missing surname leaves
        /// a trailing space.
        /// </summary>
        public string UserFullName {
            get {
                if (User == null)
                    return "Sin Nombre";              

                return User.EmployeeName + " " + User.EmployeeSurname;  
            }
        }

        public Guid UserId { get; set; }
        public int StatusId { get; set; }

        [Ignore]
        public Status Status { get; set; }
        public Guid ActivityTypeId { get; set; }

        [Ignore]
        public Activity Activity { get; set; }
        [Ignore]
        public PlannedTask PlannedTask{ get; set; }
        /// <summary>
        /// Activity wins over PlannedTask when both are set, and with neither a bracketed
        /// placeholder is returned.
        /// </summary>
        public string ActivityString
        {
            get
            {
                if (Activity != null)
                    return Activity.Name;
                if (PlannedTask != null)
                    return PlannedTask.Task;
                return "[Sin Actividad]";
            }
        }
        public int? Progress { get; set; }
        public Guid? PlannedActivityId { get; set; }
        public Guid ProjectId { get; set; }
        public Guid ActivityId { get; set; }

        /// <summary>
        /// The getter converts on each read: a stored value of Utc or Unspecified kind is shifted
        /// to local time, while one of Local kind comes back unchanged.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return _dateTime.ToLocalTime();
            } 
            set
            {
                _dateTime = value;
            }
        }
        /// <summary>
        /// DateTime already yields a Local-kind value, which ToLocalTime leaves as it is, so this
        /// gives the same value as DateTime.
        /// </summary>
        public DateTime DateTimeLocal
        {
            get
            {
                return DateTime.ToLocalTime();
            }
        }


        public DateTime RealStartDateTime { get; set; }
        public DateTime RealEndDateTime { get; set; }
        public Guid SyncId { get; set; }
        public string Observations { get; set; }

        [JsonIgnore]
        public string ObservationNotification => Observations ?? "Sin Observaciones";
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        /// <summary>
        /// Serves as the SQLite key instead of NotificationId, and is left out of JSON.
        /// </summary>
        [JsonIgnore, PrimaryKey]
        public Guid NotificationSqlId { get; set; }

        [JsonIgnore]
        public bool HasFile { get; set; }

        [JsonIgnore]
        public int SqlId { get; set; }
    }
    
    public class NotificationPost
    {
        public Guid UserId { get; set; }
        public DateTime DateTime { get; set; }
        public int Progress { get; set; }
        public Guid ActivityId { get; set; }
        public Guid ProjectId { get; set; }
        public Guid SyncId { get; set; }
        public string Observations { get; set; }
        public int StatusId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public Guid PlannedActivityId { get; set; }
    }

    public class NotificationSent
    {
        public Guid NotificationId { get; set; }
        public Guid SyncId { get; set; }

        public PlannedAsset PlannedAsset { get; set; }
        public PlannedTask PlannedTask { get; set; }
        public Activity Activity { get; set; }
    }
}
