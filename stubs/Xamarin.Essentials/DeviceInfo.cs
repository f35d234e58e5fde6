// Stands in for Xamarin.Essentials.DeviceInfo, DevicePlatform and DeviceIdiom: the device is an Android 13
// phone.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Every value here is fixed; the library reads model, maker, name and version from the device.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Model => "Android Phone";

        public static string Manufacturer => "Generic";

        public static string Name => "Phone";

        public static string VersionString => "13";

        public static Version Version => new Version(13, 0);

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    /// <summary>
    /// Only three platforms; the library also offers macOS, tvOS, watchOS, Tizen, Unknown and a
    /// Create factory.
    /// </summary>
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string devicePlatform;

        public static DevicePlatform Android { get; } = new DevicePlatform(nameof(Android));

        public static DevicePlatform iOS { get; } = new DevicePlatform(nameof(iOS));

        public static DevicePlatform UWP { get; } = new DevicePlatform(nameof(UWP));

        DevicePlatform(string devicePlatform)
        {
            this.devicePlatform = devicePlatform;
        }

        public bool Equals(DevicePlatform other) => string.Equals(devicePlatform, other.devicePlatform, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => devicePlatform?.GetHashCode() ?? 0;

        public override string ToString() => devicePlatform ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    /// <summary>
    /// Lacks the library's Unknown idiom and its Create factory.
    /// </summary>
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string deviceIdiom;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom(nameof(Phone));

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom(nameof(Tablet));

        public static DeviceIdiom Desktop { get; } = new DeviceIdiom(nameof(Desktop));

        public static DeviceIdiom TV { get; } = new DeviceIdiom(nameof(TV));

        public static DeviceIdiom Watch { get; } = new DeviceIdiom(nameof(Watch));

        DeviceIdiom(string deviceIdiom)
        {
            this.deviceIdiom = deviceIdiom;
        }

        public bool Equals(DeviceIdiom other) => string.Equals(deviceIdiom, other.deviceIdiom, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => deviceIdiom?.GetHashCode() ?? 0;

        public override string ToString() => deviceIdiom ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }
}
