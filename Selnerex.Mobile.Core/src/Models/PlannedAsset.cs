/*
 * Models one planned asset as a bindable row: ids, planned and real dates, progress, status,
 * activity, two favourite ids, and an untyped Asset payload that can be read back as Equipment.
 * The setters for Progress, Status, Activity and the favourite ids store through Set, then name
 * the derived display properties to OnPropertyChanged so text, colours and icons follow their
 * source. Progress is not a SQLite column, but ProgressString and ProgressColorString are plain
 * stored properties. A row loaded from SQLite therefore carries the last strings while Progress
 * stays null until it is set again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class PlannedAsset : ObservableObject
    {
        private int? _progress;
        private Status _status;
        private Activity _activity;
        private string _observations;
        private Equipment _equipment;
        private Guid? _favoritePlannedAssetId;

        private bool _showOrHidePart;
        private Guid? _favoritesAssetId;

        #region MyProperties
        [PrimaryKey]
        public Guid PlannedAssetId { get; set; }
        public DateTime? PlannedStartDateTime { get; set; }
        public DateTime? PlannedEndDateTime { get; set; }
        public DateTime? RealStartDateTime { get; set; }
        public DateTime? RealEndDateTime { get; set; }

        /// <summary>
        /// Each set rewrites both strings. Null gives "0 %" and #F3F3F3. 0 gives "0%" but still
        /// #F3F3F3, since #1BE091 needs a value above zero. 40 gives "40%" and #1BE091.
        /// </summary>
        [Ignore]
        public int? Progress
        {
            get => _progress;
            set
            {
                Set(ref _progress, value);
                ProgressString = _progress.HasValue ? $"{_progress.Value}%" : "0 %";

                ProgressColorString = _progress.HasValue && _progress > 0 ? "#1BE091" : "#F3F3F3";
                OnPropertyChanged(nameof(ProgressString));
                OnPropertyChanged(nameof(ProgressColorString));
            }
        }

        public string Observations { 
            get => _observations;
            set => Set(ref _observations,value); 
        }
        
        [Ignore]
        public Status Status
        {
            get => _status;
            set
            {
                Set(ref _status, value);
                OnPropertyChanged(nameof(StatusString));
            }
        }
        [Ignore]
        public Activity Activity
        {
            get => _activity;
            set
            {
                Set(ref _activity, value);
                OnPropertyChanged(nameof(PlannedActivityString));
            }
        }
        public Guid AssetId { get; set; }

        [Ignore]
        public object Asset { get; set; }
        /// <summary>
        /// Each read rebuilds the result from Asset instead of returning the field. It takes
        /// Asset.ToString(), which must be JSON text such as a Newtonsoft JObject produces,
        /// deserializes it as Asset to check that AssetType is "Equipment", then deserializes it
        /// again as Equipment and copies its Name into AssetName. A null Asset or another type
        /// gives null, so a value given to the setter is not what later reads return.
        /// </summary>
        [Ignore]
        public Equipment Equipment
        {
            get
            {
                if (Asset == null)
                    return null;

                if ((JsonConvert.DeserializeObject<Asset>(Asset.ToString()))?.AssetType != "Equipment")
                    return null;

                _equipment = JsonConvert.DeserializeObject<Equipment>(Asset.ToString());
                AssetName = _equipment.Name;
                return _equipment;
            }
            set
            {
                _equipment = value;
                OnPropertyChanged(nameof(Equipment));
            }
        }
        public string AssetName { get; set; }
        public Guid ProjectId { get; set; }

        public string ProgressString { get; set; }
        public string ProgressColorString { get; set; }


        [Ignore]
        public string PlannedActivityString => Activity == null ? "" : Activity.Name;

        /// <summary>
        /// Null Status gives a single space, not an empty string as PlannedActivityString does.
        /// </summary>
        [Ignore]
        public string StatusString => Status == null ? " " : Status.Name;

        /// <summary>
        /// Reads Equipment, so each evaluation repeats both deserializations. A null equipment, or
        /// a null or empty Tag, gives the no-tag text.
        /// </summary>
        [Ignore]
        public string TagString => Equipment == null || string.IsNullOrEmpty(Equipment.Tag) ? "Tag: Sin Tag" : $"Tag: {Equipment.Tag}";

        /// <summary>
        /// True only for a non-null id other than Guid.Empty; FavoritesAsset applies the same rule
        /// to FavoritesAssetId.
        /// </summary>
        [Ignore]
        public bool Favorite => FavoritePlannedAssetId != null && FavoritePlannedAssetId != Guid.Empty;
        [Ignore]
        public string FavoriteIcon => Favorite == false ? "fav_off.svg" : "fav_on.svg";
        public Guid? FavoritePlannedAssetId
        {
            get => _favoritePlannedAssetId;
            set
            {
                Set(ref _favoritePlannedAssetId, value);
                OnPropertyChanged(nameof(Favorite));
                OnPropertyChanged(nameof(FavoriteIcon));
            }
        }
        public bool ShowOrHidePart
        {
            get => _showOrHidePart;
            set => Set(ref _showOrHidePart, value);
        }

        public bool HasChildren { get; set; }
        public string Name { get; set; }
        public string Tag { get; set; }

        public bool IsSingular { get; set; }
        [Ignore]
        public List<Part> Parts { get; set; }

        /// <summary>
        /// False when Parts is null or empty; BackgroundColor and ArrowIcon follow it.
        /// </summary>
        [Ignore]
        public bool HasPart {
            get
            {
                if (Parts == null)
                    return false;

                return Parts.Any();
            }
        }

        [Ignore]
        public string BackgroundColor
        {
            get
            {
                if (!HasPart)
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
                if (!HasPart)
                {
                    return "";
                }

                return "arrow2.svg";
            }
        }

        [Ignore]
        public bool FavoritesAsset => FavoritesAssetId != null && FavoritesAssetId != Guid.Empty;
        [Ignore]
        public string FavoritesAssetIcon => FavoritesAsset == false ? "fav_off.svg" : "fav_on.svg";
        public Guid? FavoritesAssetId
        {
            get => _favoritesAssetId;
            set
            {
                Set(ref _favoritesAssetId, value);
                OnPropertyChanged(nameof(FavoritesAsset));
                OnPropertyChanged(nameof(FavoritesAssetIcon));
            }
        }

        /// <summary>
        /// SqlId and EquipmentId stay out of JSON but are still stored as SQLite columns.
        /// </summary>
        [JsonIgnore]
        public int SqlId { get; set; }

        [JsonIgnore]
        public Guid EquipmentId { get; set; }
        #endregion
        #region ServiceProperties
        public string AssetType { get; set; }

        #endregion
    }
}
