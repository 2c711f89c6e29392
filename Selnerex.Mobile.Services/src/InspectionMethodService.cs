/*
 * Loads every inspection method with one Get that takes no arguments and is decoded by a
 * ServiceResultDeserializer into a list. Nothing is cached, so each call asks the server again.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class InspectionMethodService : IInspectionMethodService
    {
        public async Task<List<InspectionMethod>> GetInspectionMethods()
        {
            var request = new ServiceBase<List<InspectionMethod>>(new ServiceResultDeserializer<List<InspectionMethod>>());
            var response = await request.Get(ServiceUrls.GetInspectionMethods());
            return response;
        }
    }
}
