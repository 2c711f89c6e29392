/*
 * Registers or removes a device using an int version and a device token string.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IDeviceService
    {
        Task<RegisterDeviceModel> RegisterDevice(int version, string tokenDevice);
        Task<object> DeleteDevice(int version, string TokenDevice);
    }
}
