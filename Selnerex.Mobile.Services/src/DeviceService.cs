/*
 * Registers and unregisters this device with the server for the signed-in user. RegisterDevice
 * builds a RegisterDeviceModel from Settings and Xamarin device information and posts it, while
 * DeleteDevice sends a Delete for a version and device token. Both methods write any exception
 * message to the console and return null rather than throwing.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Selnerex.Mobile.Services
{
    public class DeviceService : IDeviceService
    {
        public async Task<object> DeleteDevice(int version, string tokenDevice)
        {
            try
            {
                var request = new ServiceBase<object>(new ServiceResultDeserializer<object>());
                // Unlike RegisterDevice, this call makes no access-token check before the request.
                var response = await request.Delete(ServiceUrls.DeleteDevice(version, tokenDevice),false);

                return response;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
           
        }

        public async Task<RegisterDeviceModel> RegisterDevice(int version, string token)
        {
            try
            {
                // When no access token is stored, no request is made and null is returned, the
                // same value callers see on failure.
                if (string.IsNullOrWhiteSpace(Settings.AccessToken))
                {
                    return null;
                }
                
                // Os is set to 1 when Xamarin.Forms reports Android and to 2 for any other
                // platform. Name comes straight from DeviceInfo.Model on Android and otherwise
                // goes through iOSDeviceHelper.GetDevice.
                RegisterDeviceModel registerDevice = new RegisterDeviceModel
                {
                    UserId = Settings.UserId.ToString(),
                    App = 8,
                    Token = token,
                    Os = Device.RuntimePlatform == "Android" ? 1 : 2,
                    DeviceVersion = DeviceInfo.Platform.ToString() + " " + DeviceInfo.VersionString,
                    Name = Device.RuntimePlatform == "Android" ? DeviceInfo.Model : iOSDeviceHelper.GetDevice(DeviceInfo.Model),
                    
                };

                // The reply is decoded with ServiceDeserializer, not the ServiceResultDeserializer
                // used by DeleteDevice.
                var request = new ServiceBase<RegisterDeviceModel>(new ServiceDeserializer<RegisterDeviceModel>());


                var response = await request.Post(ServiceUrls.RegisterDevice(), registerDevice);

                return response;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
            
        }
    }
}
