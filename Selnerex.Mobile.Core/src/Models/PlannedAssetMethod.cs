/*
 * Describes one inspection method planned for an asset, with a DraftsCount label that is computed
 * again on every read.
 */
using static Selnerex.Mobile.Core.Services.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class PlannedAssetMethod 
    {
        public Guid PlannedAssetMethodId { get; set; }
        public Guid PlannedAssetId { get; set; }
        public PlannedAsset PlannedAsset { get; set; }
        public int InspectionMethodId { get; set; }
        public InspectionMethod InspectionMethod { get; set; }
        public ICollection<Draft> Drafts { get; set; }
        public string BackgroundColor { get; set; }
        public bool IsPlanned { get; set; }        
        [Ignore]
        public string IsPlannedText => IsPlanned == false ? "No planificado" : "Planificado";
        [Ignore]
        public string DraftsCount => GetCount();
        /// <summary>
        /// Method id 2 shows measured over planned points whatever the drafts, so 3 of 10 gives
        /// "3/10 pts". Any other id shows the localized "Sent" text with the draft count in
        /// brackets, or (0) when Drafts is null or empty.
        /// </summary>
        private string GetCount()
        {
            if (InspectionMethodId == 2)
            {
                return $"{PointMeasured}/{PointPlanned} pts";
            }
            if (Drafts == null || !Drafts.Any())
            {
                return $"{ResourceContainerService.GetString("Sent")} (0)";
            }

            return $"{ResourceContainerService.GetString("Sent")} ({Drafts.Count})";
        }
        public int PointPlanned { get; set; }
        public int PointMeasured { get; set; }
        public Guid? AssetId { get; set; }
    }
}
