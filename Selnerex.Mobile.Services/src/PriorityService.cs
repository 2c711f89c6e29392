/*
 * Fetches the list of priorities with one GET that takes no parameters, unwrapped by
 * ServiceResultDeserializer. Nothing is cached, so each call goes to the server again.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class PriorityService : IPriorityService
    {
        public async Task<List<Priority>> GetPriorities()
        {
            var request = new ServiceBase<List<Priority>>(new ServiceResultDeserializer<List<Priority>>());

            var response = await request.Get(ServiceUrls.GetPriorities());

            return response;
        }
    }
}
