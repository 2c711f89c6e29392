/*
 * Fetches one ApplicationModel by its int application id.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IApplicationService
    {
        Task<ApplicationModel> GetApplicationById(int app);
    }
}
