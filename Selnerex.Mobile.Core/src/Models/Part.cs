/*
 * Extends Asset with one part in a hierarchy of parts, mixing fields filled by the service with
 * fields kept only on the device, plus display values for a list row. Progress drives the progress
 * text and colour. The Children collection drives whether the row shows an arrow and a shaded
 * background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class Part : Asset
    {
        private int? _progress;

        #region MyProperties
        [JsonIgnore]
        public Guid PlannedAssetId { get; set; }
        [JsonIgnore]
        public Guid RootAssetId { get; set; }

        [JsonIgnore]
        public bool IsChecked { get; set; }

        [JsonIgnore, Ignore]
        public List<Guid> FileIds { get; set; }

        [JsonIgnore]
        public int SqlId { get; set; }

        [JsonIgnore]
        public Guid ProjectId { get; set; }

        [Ignore]
        public List<Models.File> Models { get; set; }

        [Ignore]
        public bool HasModel => Models != null && Models.Any();

        #endregion
        #region ServiceProperties
        /// <summary>
        /// PartId is the SQLite key and is kept out of JSON, unlike AssetId.
        /// </summary>
        [JsonIgnore, PrimaryKey]
        public Guid PartId { get; set; }        
        public Guid AssetId { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int Level { get; set; }
        public bool IsLeaf { get; set; }
        public string Material { get; set; }
        public int Order { get; set; }
        public Guid EquipmentId { get; set; }
        public bool IsSingular { get; set; }
      
        [Ignore]
        public virtual Equipment Equipment { get; set; }
        public int? PartTypeId { get; set; }
        public Guid? ParentPartId { get; set; }

        [Ignore]
        public virtual Part ParentPart { get; set; }
        [Ignore]
        public virtual ICollection<Part> Children { get; set; }
        /// <summary>
        /// The setter stores through Set, then passes both derived names to OnPropertyChanged so
        /// views bound to them read them again.
        /// </summary>
        public int? Progress {
            get => _progress;
            set
            {
                Set(ref _progress, value);
                OnPropertyChanged(nameof(ProgressString));
                OnPropertyChanged(nameof(ProgressColorString));
            }
        }

        /// <summary>
        /// Null gives "0 %" with a space, while a value gives none: 40 becomes "40%" and 0 becomes
        /// "0%".
        /// </summary>
        [Ignore]
        public string ProgressString {
            get
            {
                if (Progress == null)
                    return "0 %";
            
                return $"{Progress.Value}%";
            }
        }

        /// <summary>
        /// Any non-null value, 0 included, selects #1BE091; only null selects #F3F3F3.
        /// </summary>
        [Ignore]
        public string ProgressColorString
        {
            get
            {
                if (Progress == null)
                    return "#F3F3F3";

                return "#1BE091";
            }
        }

        /// <summary>
        /// False for a null or empty Children collection.
        /// </summary>
        [Ignore]
        public bool HasPart
        {
            get
            {
                if (Children == null)
                    return false;

                return Children.Any();
            }
        }
        
        [Ignore]
        public bool HasNotPart => !HasPart;

       
        /// <summary>
        /// With no children the row is white. With children it takes the shaded colour, and
        /// ArrowIcon gives an icon file instead of an empty string.
        /// </summary>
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
        public string AssetType { get; set; }
        #endregion
    }
}
