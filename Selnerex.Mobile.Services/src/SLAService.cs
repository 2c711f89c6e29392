/*
 * Fetches SLA data from the backend. Each method builds a new ServiceBase with a result
 * deserializer for its return type, then sends a GET to a URL from ServiceUrls.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class SLAService : ISLAService
    {
        public async Task<List<SlaNotificationItem>> GetOpenSLAsCurrentUser()
        {
            // A new client is made per call and nothing is kept between calls, so the methods can
            // run in any order.
            var serivce = new ServiceBase<List<SlaNotificationItem>>(new ServiceResultDeserializer<List<SlaNotificationItem>>());

            return await serivce.Get(ServiceUrls.GetSlaOpenCurrentUser());
        }

        public async Task<List<ServiceLevelAgreementType>> GetTypes()
        {
            var serivce = new ServiceBase<List<ServiceLevelAgreementType>>(new ServiceResultDeserializer<List<ServiceLevelAgreementType>>());

            return await serivce.Get(ServiceUrls.GetSLATypes());
        }
    }
}
