/*
 * Application licensed to a company, stored in SQLite and keyed by ApplicationId. It holds license
 * dates, user and node counts, status, module flags, color and order. Icon, CompanyId and
 * SelnerexId are [JsonIgnore], so they are neither read from nor written to JSON and must be
 * filled locally, yet they remain SQLite columns.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class CompanyApplicationModel
    {
        [PrimaryKey]
        public int ApplicationId { get; set; }
        public string Name { get; set; }
        public string LogoUrl { get; set; }
        public DateTime? InitDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int UserNumber { get; set; }
        public int AssociatedUsers { get; set; }
        public int TotalLicensesNodes { get; set; }
        public short Status { get; set; }
        public bool IsAssociateCompany { get; set; }
        public string Module { get; set; }
        public string Colour { get; set; }
        public bool IsFlashModule { get; set; }
        public int FlashType { get; set; }
        public bool IsSecurityModule { get; set; }
        public int Order { get; set; }
        [JsonIgnore]
        public string Icon { get; set; }
        [JsonIgnore]
        public Guid CompanyId { get; set; }
        [JsonIgnore]
        public Guid SelnerexId { get; set; }
    }
}
