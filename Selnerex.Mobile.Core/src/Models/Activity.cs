/*
 * Holds one activity as both a SQLite row and a JSON object. Its stored properties carry ids,
 * planned and real times, progress, counts and foreign keys. The [Ignore] members are either
 * navigation objects filled elsewhere or values computed on each read. The computed members turn
 * nullable times into local-time text with a "Sin fecha" fallback, turn progress and child state
 * into colors and icons, and turn FavoriteId into a bool and an icon name. Only the FavoriteId
 * setter raises change notifications through ObservableObject, and it also raises them for
 * Favorite and FavoriteIcon so bound views refresh both.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class Activity : ObservableObject
    {
        /// <summary>
        /// ActivityId is the only primary key; the other Guid properties are plain values with no
        /// relation declared here.
        /// </summary>
        [PrimaryKey]
        public Guid ActivityId { get; set; }
        public Guid? AssetId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime? PlannedStartDateTime { get; set; }
        /// <summary>
        /// Each Local property converts the stored value with ToLocalTime on every read, and null
        /// stays null.
        /// </summary>
        [Ignore]
        public DateTime? PlannedStartDateTimeLocal => PlannedStartDateTime?.ToLocalTime();
        public DateTime? PlannedEndDateTime { get; set; }
        [Ignore]
        public DateTime? PlannedEndDateTimeLocal => PlannedEndDateTime?.ToLocalTime();
        /// <summary>
        /// Returns "Sin fecha" when there is no planned end time, otherwise the local time
        /// formatted with the fixed pattern shown.
        /// </summary>
        [Ignore]
        public string PlannedEndDate => PlannedEndDateTimeLocal != null ? PlannedEndDateTimeLocal.Value.ToString("dd-MMM yyy / H:mm") : "Sin fecha";
        /// <summary>
        /// Converts inline instead of going through PlannedStartDateTimeLocal, which gives the same
        /// text for the same stored value.
        /// </summary>
        [Ignore]
        public string PlannedStartDate => PlannedStartDateTime != null ? PlannedStartDateTime.Value.ToLocalTime().ToString("dd-MMM yyy / H:mm") : "Sin fecha";
        public DateTime? RealStartDateTime { get; set; }
        [Ignore]
        public DateTime? RealStartDateTimeLocal => RealStartDateTime?.ToLocalTime();
        public DateTime? RealEndDateTime { get; set; }
        [Ignore]
        public DateTime? RealEndDateTimeLocal => RealEndDateTime?.ToLocalTime();
        public short ProgressType { get; set; }
        public double Progress { get; set; }
        /// <summary>
        /// Uses the current culture's number format, so 37.5 may read "37.5 %" or "37,5 %"
        /// depending on the device culture.
        /// </summary>
        [Ignore]
        public string ProgressString => Progress.ToString() + " %";
        /// <summary>
        /// Any progress above zero picks the first color; zero or a negative value picks the
        /// second.
        /// </summary>
        [Ignore]
        public string ProgressColorString => Progress > 0 ? "#46BF94" : "#F3F3F3";
        public int Level { get; set; }
        public int Order { get; set; }
        public Guid ProjectId { get; set; }
        public Guid? ServiceProviderId { get; set; }
        [Ignore]
        public CompanyModel ServiceProvider { get; set; }
        /// <summary>
        /// Skipped by both Json.NET and SQLite, so dependencies are neither sent nor stored; the
        /// members marked only [Ignore] still take part in JSON.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public ICollection<Guid> ActivityDependencies { get; set; }
        [Ignore]
        public ICollection<Activity> Children { get; set; }
        public Guid? ActivityTypeId { get; set; }
        /// <summary>
        /// A stored flag that is not derived from Children, and the only input to BackgroundColor
        /// and ArrowIcon.
        /// </summary>
        public bool HasChildren { get; set; }
        [Ignore]
        public PlannedAsset PlannedAsset { get; set; }
        public int? StatusId { get; set; }
        [Ignore]
        public Status Status { get; set; }
        public Guid? ParentId { get; set; }
        public Guid? PlannedAssetId { get; set; }
        [Ignore]
        public ActivityType ActivityType { get; set; }
        /// <summary>
        /// Left out of JSON but, having no [Ignore], still a SQLite column.
        /// </summary>
        [JsonIgnore]
        public string ActivityTypeString { get; set; }
        public string Ot { get; set; }
        public string OTFormatted
        {
            get
            {
                // Ot "1234" gives "OT 1234"; null, empty or whitespace-only gives "-".
                if (!string.IsNullOrWhiteSpace(Ot))
                {
                    return "OT " + Ot;
                }
                return "-";
            }
        }
        public string Tag { get; set; }
        [Ignore]
        public string TagToShow
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Tag))
                {
                    return Tag;
                }
                return "Sin Tag";
            }
        }
        private Guid? _favoriteId;
        /// <summary>
        /// Se usa este atributo como referencia para saber si la actividad es favorita o no
        /// </summary>
        [Ignore]
        public Guid? FavoriteId 
        {
            get => _favoriteId;
            set
            {
                // Favorite and FavoriteIcon have no setters and are computed from FavoriteId, so
                // they are announced here; without these calls bound views would keep the old
                // icon.
                Set(ref _favoriteId, value, nameof(FavoriteId));
                OnPropertyChanged(nameof(Favorite));
                OnPropertyChanged(nameof(FavoriteIcon));
            }
        }
        /// <summary>
        /// Para el binding, es un bool que indica si la actividad es favorita o no
        /// </summary>
        public bool Favorite 
        {
            get 
            {
                // True only for a non-empty Guid. Null and Guid.Empty both mean not favorite, so
                // setting FavoriteId to Guid.Empty clears the mark.
                if (FavoriteId.HasValue)
                {
                    Guid guidEmpty = Guid.Empty;
                    if (FavoriteId != null)
                    {
                        return FavoriteId.Value != guidEmpty;
                    }

                    return false;
                }

                return false;
            }
        }
        /// <summary>
        /// Para saber que icono usar
        /// </summary>
        [Ignore]
        public string FavoriteIcon 
        {
            get 
            {
                if (Favorite)
                {
                    return "fav_on.svg";
                }
                return "fav_off.svg";            
            }
        }
        /// <summary>
        /// para el color de fondo
        /// </summary>
        [Ignore]
        public string BackgroundColor
        {
            get
            {
                if (!HasChildren)
                {
                    return "#FFFFFF";
                }

                return "#F1F3F9";
            }
        }
        [Ignore]
        public string ArrowIcon
        {
            get
            {
                // Rows without children return an empty icon name, so no arrow is shown.
                if (!HasChildren)
                {
                    return "";
                }
                return "arrow2.svg";
            }
        }
        /// <summary>
        /// Obtengo el area a la cual está vinculada la actividad
        /// </summary>
        [Ignore]
        public Area Area { get; set; }
        public Guid? AreaId { get; set; }
        /// <summary>
        /// Cantidad de inspecciones realizadas por actividad
        /// </summary>
        public int Pre { get; set; }
        /// <summary>
        /// Cantidad de fallas no liberadas por RER
        /// </summary>
        public int REROpen { get; set; }
        /// <summary>
        /// Cantidad de fallas por provedor sin completar
        /// </summary>
        public int SLAOpen { get; set; }
        /// <summary>
        /// Retorna la suma de los campos REROpen y SLAOpen
        /// </summary>
        [Ignore]
        public int NTF
        {
            get
            {
                // REROpen 2 and SLAOpen 3 give NTF 5, computed on each read and never stored.
                return this.REROpen + this.SLAOpen;
            }
        }
        [Ignore]
        public EquipmentType Family { get; set; }
        public Guid? FamilyId { get; set; }
        public string Item { get; set; }
    }
}
