/*
 * Loads the status list with a single GET to the ServiceUrls statuses endpoint, through a new
 * ServiceBase whose result deserializer yields List<Status>.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class StatusService : IStatusService
    {
        public async Task<List<Status>> GetStatuses()
        {
            var serivce = new ServiceBase<List<Status>>(new ServiceResultDeserializer<List<Status>>());

            return await serivce.Get(ServiceUrls.GetStatuses());
        }
    }
}
