/*
 * Awaitable camera and storage permission calls, each returning a Boolean.
 */
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IPermissionsService
    {
        Task<Boolean> GetCameraPermissions();
        Task<Boolean> GetStoragePermissions();
    }
}
