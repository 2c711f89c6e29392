/*
 * Links a described file to an asset by AssetId.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class SketchModel
    {
        public Guid AssetId { get; set; }
        public string Description { get; set; }
        public File File { get; set; }
    }
}
