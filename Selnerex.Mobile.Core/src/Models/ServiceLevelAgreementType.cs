/*
 * Pairs a service level agreement type id with its name.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class ServiceLevelAgreementType
    {
        public Guid ServiceLevelAgreementTypeId { get; set; }
        public string Name { get; set; }
    }
}
