/*
 * Contract between a service provider and a project, with its date, an active flag and the loaded
 * Project.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class Contract
    {
        public Guid ContractId { get; set; }
        public string ContractName { get; set; }
        public DateTime ContractDate { get; set; }
        public Guid ServiceProviderId { get; set; }
        public Guid ProjectId { get; set; }
        public Project Project { get; set; }
        public bool IsActive { get; set; }
    }
}
