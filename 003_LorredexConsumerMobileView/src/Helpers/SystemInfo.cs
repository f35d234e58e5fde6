/*
 * Wraps Xamarin.Essentials device, version-tracking and connectivity queries behind the
 * ISystemInfo interface and converts platform, idiom and connection values into the app's own
 * model enums. No property caches its value: each read queries Xamarin.Essentials again, so
 * consecutive reads can differ if the network changes. The constructor calls
 * VersionTracking.Track, so the current launch is recorded before the version and first-launch
 * properties are read. System.Linq supplies the Contains calls on the connection profile list.
 */
using System.Linq;

namespace Lorredex.Consumer.Mobile.View.Helpers
{
    using Model = Lorredex.Consumer.Mobile.Model;
    /*
     * Abstraction for accessing device specific information
     */
    public class SystemInfo : ViewModel.Interface.ISystemInfo
    {
        public SystemInfo()
        {
            Xamarin.Essentials.VersionTracking.Track();
        }

        public string DeviceModel { get => Xamarin.Essentials.DeviceInfo.Model; }
        public string DeviceManufacturer { get => Xamarin.Essentials.DeviceInfo.Manufacturer; }
        /// <summary>
        /// This is the name the user gave the device, not its model, so it can be any free text.
        /// </summary>
        public string DeviceName { get => Xamarin.Essentials.DeviceInfo.Name; }
        /// <summary>
        /// This is the operating system version string, which is separate from CurrentVersion, the
        /// app's own version.
        /// </summary>
        public string DeviceVersion { get => Xamarin.Essentials.DeviceInfo.VersionString; }
        /// <summary>
        /// Platforms other than Android, iOS and UWP map to Unknown.
        /// </summary>
        public Model.Enum.DeviceOSType Platform
        {
            get
            {
                // Each branch reads DeviceInfo.Platform again and compares it with ==, so the
                // order of the checks does not change the result.
                if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                    return Model.Enum.DeviceOSType.Android;
                else if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                    return Model.Enum.DeviceOSType.iOS;
                else if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.UWP)
                    return Model.Enum.DeviceOSType.UWP;
                else
                    return Model.Enum.DeviceOSType.Unknown;
            }
        }
        /// <summary>
        /// Idioms with no matching DeviceType, including unknown, map to Unknown.
        /// </summary>
        public Model.Enum.DeviceType DeviceType
        {
            get
            {
                if (Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Phone)
                    return Model.Enum.DeviceType.Phone;
                else if (Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Tablet)
                    return Model.Enum.DeviceType.Tablet;
                else if (Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Desktop)
                    return Model.Enum.DeviceType.Desktop;
                else if (Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.TV)
                    return Model.Enum.DeviceType.TV;
                else if (Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Watch)
                    return Model.Enum.DeviceType.Watch;
                else
                    return Model.Enum.DeviceType.Unknown;
            }
        }

        /// <summary>
        /// These are the app's build and version strings as recorded by VersionTracking, not the
        /// device's.
        /// </summary>
        public string CurrentBuild { get => Xamarin.Essentials.VersionTracking.CurrentBuild; }
        public string CurrentVersion { get => Xamarin.Essentials.VersionTracking.CurrentVersion; }
        /// <summary>
        /// This is true only on the first run after install, while the two flags below become true
        /// again whenever the build or version string changes.
        /// </summary>
        public bool IsFirstLaunchEver { get => Xamarin.Essentials.VersionTracking.IsFirstLaunchEver; }
        public bool IsFirstLaunchForBuild { get => Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentBuild; }
        public bool IsFirstLaunchForVersion { get => Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentVersion; }
        /// <summary>
        /// Only full internet access counts, so ConstrainedInternet, Local, None and Unknown all
        /// give false.
        /// </summary>
        public bool HasInternetConnection { get => Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet; }
        /// <summary>
        /// No internet access wins over any listed profile, so a connected WiFi without internet
        /// reports None.
        /// </summary>
        public Model.Enum.ConnectionType ConnectionType
        {
            get
            {
                if (!HasInternetConnection)
                    return Model.Enum.ConnectionType.None;

                // ConnectionProfiles is read once so that all three checks below test the same set
                // of profiles.
                var profiles = Xamarin.Essentials.Connectivity.ConnectionProfiles;

                // Order sets priority when several profiles are active: WiFi before Ethernet
                // before Cellular; Bluetooth or unknown alone gives Unknown.
                if (profiles.Contains(Xamarin.Essentials.ConnectionProfile.WiFi))
                    return Model.Enum.ConnectionType.WiFi;
                else if (profiles.Contains(Xamarin.Essentials.ConnectionProfile.Ethernet))
                    return Model.Enum.ConnectionType.Ethernet;
                else if (profiles.Contains(Xamarin.Essentials.ConnectionProfile.Cellular))
                    return Model.Enum.ConnectionType.Cellular;
                else
                    return Model.Enum.ConnectionType.Unknown;
            }
        }
    }
}
