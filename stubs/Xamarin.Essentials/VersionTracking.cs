// Stands in for Xamarin.Essentials.VersionTracking: the app is version 1.0.0, build 1. The versions and
// builds launched before are kept in Preferences, so first launches are told across restarts.
using System.Linq;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        const string SharedName = "xamarin.essentials.versiontracking";
        const string VersionsKey = "VersionTracking.Versions";
        const string BuildsKey = "VersionTracking.Builds";

        static readonly object sync = new object();
        static bool tracked;
        static bool isFirstLaunchEver;
        static bool isFirstLaunchForCurrentVersion;
        static bool isFirstLaunchForCurrentBuild;

        public static string CurrentVersion => "1.0.0";

        public static string CurrentBuild => "1";

        public static bool IsFirstLaunchEver
        {
            get { Track(); return isFirstLaunchEver; }
        }

        public static bool IsFirstLaunchForCurrentVersion
        {
            get { Track(); return isFirstLaunchForCurrentVersion; }
        }

        public static bool IsFirstLaunchForCurrentBuild
        {
            get { Track(); return isFirstLaunchForCurrentBuild; }
        }

        /// <summary>
        /// Once per run of the app: tells first launches from the stored history, then adds the current
        /// version and build to it.
        /// </summary>
        public static void Track()
        {
            lock (sync)
            {
                if (tracked)
                    return;
                tracked = true;

                isFirstLaunchEver = !Preferences.ContainsKey(VersionsKey, SharedName) || !Preferences.ContainsKey(BuildsKey, SharedName);

                var versions = Preferences.Get(VersionsKey, string.Empty, SharedName).Split('|').Where(v => v.Length > 0).ToList();
                var builds = Preferences.Get(BuildsKey, string.Empty, SharedName).Split('|').Where(b => b.Length > 0).ToList();

                isFirstLaunchForCurrentVersion = !versions.Contains(CurrentVersion);
                if (isFirstLaunchForCurrentVersion)
                    versions.Add(CurrentVersion);

                isFirstLaunchForCurrentBuild = !builds.Contains(CurrentBuild);
                if (isFirstLaunchForCurrentBuild)
                    builds.Add(CurrentBuild);

                Preferences.Set(VersionsKey, string.Join("|", versions), SharedName);
                Preferences.Set(BuildsKey, string.Join("|", builds), SharedName);
            }
        }
    }
}
