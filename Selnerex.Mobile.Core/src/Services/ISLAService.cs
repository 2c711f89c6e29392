/*
 * Returns the service level agreement types and the open SLA notification items for the current
 * user.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Services
{
    public interface ISLAService
    {
        Task<List<ServiceLevelAgreementType>> GetTypes();
        Task<List<SlaNotificationItem>> GetOpenSLAsCurrentUser();
    }
}
