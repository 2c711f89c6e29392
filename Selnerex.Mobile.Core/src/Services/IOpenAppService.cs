/*
 * Launches a target given as a URI string and returns a bool result.
 */
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IOpenAppService
    {
        Task<bool> Launch(string stringUri);
    }
}
