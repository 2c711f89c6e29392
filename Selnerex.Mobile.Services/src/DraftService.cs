/*
 * Posts one draft to the server and returns the Draft that a ServiceResultDeserializer reads from
 * the reply. No state is kept between calls.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class DraftService : IDraftService
    {
        public async Task<Draft> SendDraft(Draft draft)
        {
            ServiceBase<Draft> request = new ServiceBase<Draft>(new ServiceResultDeserializer<Draft>());
            var response = await request.Post(ServiceUrls.SendDraft(), draft);
            return response;
        }
    }
}
