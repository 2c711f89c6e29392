/*
 * Company branch with its country, product, address and measurement unit id, as plain data with no
 * persistence attributes.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class BranchModel
    {
        public Guid BranchId { get; set; }
        public string BranchName { get; set; }
        public Guid CompanyId { get; set; }
        public Guid CountryId { get; set; }
        public string Product { get; set; }
        public string Address { get; set; }
        public int MeasurementUnitId { get; set; }
    }
}
