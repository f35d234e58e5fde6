/*
 * Exposes read-only facts about the device, the app's build and version, and connectivity. The
 * three first-launch flags separate the first run overall from the first run of the current build
 * or version.
 */
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.Interface
{
    public interface ISystemInfo
    {
        string DeviceModel { get; }
        string DeviceManufacturer { get; }
        string DeviceName { get; }
        string DeviceVersion { get; }
        DeviceOSType Platform { get; }
        DeviceType DeviceType { get; }

        string CurrentBuild { get; }
        string CurrentVersion { get; }

        bool IsFirstLaunchEver { get; }
        bool IsFirstLaunchForBuild { get; }
        bool IsFirstLaunchForVersion { get; }

        bool HasInternetConnection { get; }
        ConnectionType ConnectionType { get; }
    }
}
