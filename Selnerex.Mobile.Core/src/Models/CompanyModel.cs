/*
 * Company row keyed by CompanyId in SQLite, with its name, numeric type, and logo id and URL.
 */
using SQLite;
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class CompanyModel
    {
        [PrimaryKey]
        public Guid CompanyId { get; set; }
        public string CompanyName { get; set; }
        public int CompanyType { get; set; }
        public Guid? LogoId { get; set; }
        public string LogoUrl { get; set; }
    }
}
