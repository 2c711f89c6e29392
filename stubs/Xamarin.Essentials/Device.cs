// Stand-in for Xamarin.Essentials (AppInfo, DeviceInfo, DeviceIdiom, DevicePlatform): the device as the host describes it.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The app's version, as the host sets it.
    /// </summary>
    public static class AppInfo
    {
        public static string VersionString { get; set; } = "1.0";

        public static string BuildString { get; set; } = "1";
    }

    /// <summary>
    /// The device, as the host sets it when it starts: phone or tablet, platform, model, OS version.
    /// Off a device the platform is Unknown.
    /// </summary>
    public static class DeviceInfo
    {
        public static DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;

        public static DevicePlatform Platform { get; set; } = DevicePlatform.Unknown;

        public static string Model { get; set; } = "Host";

        public static string VersionString { get; set; } = "13.0";

        public static Version Version => Version.TryParse(VersionString, out var v) ? v : new Version(0, 0);
    }

    /// <summary>
    /// The kind of device.
    /// </summary>
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string _name;

        private DeviceIdiom(string name) => _name = name;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");
        public static DeviceIdiom Desktop { get; } = new DeviceIdiom("Desktop");
        public static DeviceIdiom Unknown { get; } = new DeviceIdiom("Unknown");

        public bool Equals(DeviceIdiom other) => _name == other._name;
        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? string.Empty;
        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);
        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    /// <summary>
    /// The operating system of the device.
    /// </summary>
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }
}
