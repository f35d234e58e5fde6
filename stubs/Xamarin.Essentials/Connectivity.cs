// Stands in for Xamarin.Essentials.Connectivity: the phone is on the internet through Wi-Fi.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    public static class Connectivity
    {
        /// <summary>
        /// Fixed value, unlike the library, which reports the device's live network state.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
    }
}
