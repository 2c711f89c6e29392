/*
 * Holds four optional nominal values, each null when absent, with the PlannedAssetMethodDetailId
 * they belong to.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class NominalsInput
    {
        public double? Min { get; set; }
        public double? Alert { get; set; }
        public double? Nominal { get; set; }
        public double? Base { get; set; }
        public Guid PlannedAssetMethodDetailId { get; set; }
    }
}
