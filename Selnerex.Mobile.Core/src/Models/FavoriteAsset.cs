using System;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// An asset the user marked as favourite in a project.
    /// </summary>
    public class FavoriteAsset
    {
        public Guid FavoriteAssetId { get; set; }
        public Guid AssetId { get; set; }
        public Guid ProjectId { get; set; }
    }

    /// <summary>
    /// An asset (or activity) the user marked as favourite in their shift.
    /// </summary>
    public class FavoriteActivity
    {
        public Guid? FavoriteActivityId { get; set; }
        public Guid ActivityId { get; set; }
        public Guid AssetId { get; set; }
        public Guid UserId { get; set; }
        public Guid ProjectId { get; set; }
    }
}
