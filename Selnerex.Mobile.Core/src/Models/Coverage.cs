/*
 * Holds a numeric total for one planned asset method, expressed in the attached Unit.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class Coverage
    {
        public Guid CoverageId { get; set; }
        public Guid PlannedAssetMethodId { get; set; }

        public double total { get; set; }

        public Unit Unit { get; set; }
    }
}
