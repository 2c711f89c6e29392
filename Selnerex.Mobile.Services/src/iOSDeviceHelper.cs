using System.Collections.Generic;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// Gives the marketing name of an iOS device from its model identifier (e.g. "iPhone12,1" →
    /// "iPhone 11"); an identifier it does not know is returned as it is.
    /// </summary>
    public static class iOSDeviceHelper
    {
        private static readonly Dictionary<string, string> Names = new Dictionary<string, string>
        {
            { "iPhone10,3", "iPhone X" }, { "iPhone10,6", "iPhone X" },
            { "iPhone11,2", "iPhone XS" }, { "iPhone11,8", "iPhone XR" },
            { "iPhone12,1", "iPhone 11" }, { "iPhone12,3", "iPhone 11 Pro" },
            { "iPhone13,2", "iPhone 12" }, { "iPhone14,5", "iPhone 13" },
            { "iPhone14,7", "iPhone 14" }, { "iPhone15,4", "iPhone 15" },
            { "i386", "Simulator" }, { "x86_64", "Simulator" }, { "arm64", "Simulator" }
        };

        public static string GetDevice(string model)
        {
            return model != null && Names.TryGetValue(model, out var name) ? name : model;
        }
    }
}
