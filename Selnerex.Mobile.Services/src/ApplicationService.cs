/*
 * Fetches one application record by its integer id through a single stateless Get whose reply
 * NormalDeserializer decodes into an ApplicationModel.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class ApplicationService : IApplicationService
    {
        public async Task<ApplicationModel> GetApplicationById(int app)
        {
            var request = new ServiceBase<ApplicationModel>(new NormalDeserializer<ApplicationModel>());
            var response = await request.Get(ServiceUrls.GetApplicationById(app));
            return response;
        }
    }
}
