/*
 * Base asset row keyed by AssetId in SQLite; Area extends it and shares its change notification
 * base.
 */
using SQLite;
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class Asset : ObservableObject
    {
        [PrimaryKey]
        public Guid AssetId { get; set; }
        public bool IsSingular { get; set; }
        public string AssetType { get; set; }
    }
}
