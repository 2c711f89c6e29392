/*
 * Holds one equipment row as the device's SQLite table stores it, plus display values that the
 * table skips, and turns a list of equipments into planned assets. The stored properties come from
 * the APIs. The [Ignore] ones are either filled in memory (WorkShift, Parts, Models,
 * EquipmentType, Progress) or computed from the stored ones each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// An equipment asset of a project as the company and platform APIs give it; the device keeps
    /// a copy (keyed by AssetId) for offline use.
    /// </summary>
    public class Equipment : Asset
    {
        public string Name { get; set; }
        public string Tag { get; set; }
        public Guid? PlannedAssetId { get; set; }
        public DateTime? InitDate { get; set; }
        public bool FavoritesAsset { get; set; }
        public Guid? FavoriteAssetId { get; set; }
        public bool HasModel { get; set; }
        public bool HasPart { get; set; }
        public Guid EquipmentTypeId { get; set; }
        public Guid BranchId { get; set; }

        [Ignore]
        public WorkShift WorkShift { get; set; }
        [Ignore]
        public List<Part> Parts { get; set; }
        [Ignore]
        public List<File> Models { get; set; }
        [Ignore]
        public EquipmentType EquipmentType { get; set; }

        /// <summary>
        /// With a Tag the label is "Tag - Name", for example "P-101 - Pump"; with a null or empty
        /// Tag it is the Name alone.
        /// </summary>
        [Ignore]
        public string NameTag => string.IsNullOrEmpty(Tag) ? Name : $"{Tag} - {Name}";

        [Ignore]
        public string ArrowIcon => HasPart ? "arrow2.svg" : "";

        [Ignore]
        public double Progress { get; set; }
        [Ignore]
        public bool IsFavorite => FavoritesAsset;
        [Ignore]
        public bool IsNotFavorite => !FavoritesAsset;
        [Ignore]
        public string FavoriteIcon => FavoritesAsset ? "fav_on.svg" : "fav_off.svg";
        /// <summary>
        /// Both dates show as day/month/year with 24-hour time. They show "-" when the date is
        /// missing, or, for the end date, when the WorkShift is missing.
        /// </summary>
        [Ignore]
        public string InitDateStringParsed => InitDate?.ToString("dd/MM/yyyy HH:mm") ?? "-";
        [Ignore]
        public string EndDateStringParsed => WorkShift?.EndTime?.ToString("dd/MM/yyyy HH:mm") ?? "-";

        /// <summary>
        /// The equipments as planned assets, for the pickers that list planned assets.
        /// </summary>
        public IEnumerable<PlannedAsset> ToPlannedAssets(List<Equipment> equipments)
        {
            // Maps the given list, not this instance. An equipment without a planned asset id gets
            // Guid.Empty, and Parts is the same list object, not a copy. The Select is lazy, so
            // each enumeration builds new PlannedAsset objects.
            return equipments.Select(e => new PlannedAsset
            {
                PlannedAssetId = e.PlannedAssetId ?? Guid.Empty,
                AssetId = e.AssetId,
                AssetType = e.AssetType,
                IsSingular = e.IsSingular,
                Name = e.Name,
                Tag = e.Tag,
                Parts = e.Parts
            });
        }
    }
}
