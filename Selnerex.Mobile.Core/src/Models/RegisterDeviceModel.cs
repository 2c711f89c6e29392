/*
 * Describes a device registration: user, token, device name, version and id, with Os and App as
 * plain integers and a creation time.
 */
using System;
using Newtonsoft.Json;

namespace Selnerex.Mobile.Core.Models
{
    public class RegisterDeviceModel
    {
        public string UserId { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public string DeviceVersion { get; set; }
        public int Os { get; set; }
        public int App { get; set; }

        public string DeviceId { get; set; }
        public DateTime CreateAt { get; set; }
    }
}
