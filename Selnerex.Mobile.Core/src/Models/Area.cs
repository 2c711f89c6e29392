/*
 * Area is an Asset, so it inherits the AssetId key and adds a code, a name and company, branch and
 * line ids.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class Area : Asset
    {
        public string Code { get; set; }
        public string AreaName { get; set; }
        public Guid CompanyId { get; set; }
        public Guid? BranchId { get; set; }
        public Guid? LineId { get; set; }
    }
}
