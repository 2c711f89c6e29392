/*
 * Loads the Pipemax material list with a single GET that takes no parameters, using
 * ServiceResultDeserializer to unwrap the reply into a list of MaterialModel.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class PipemaxService : IPipemaxService
    {
        public async Task<List<MaterialModel>> GetMaterial()
        {
            var request = new ServiceBase<List<MaterialModel>>(new ServiceResultDeserializer<List<MaterialModel>>());

            var response = await request.Get(ServiceUrls.GetPipemaxMaterial());

            return response;
        }
    }
}
