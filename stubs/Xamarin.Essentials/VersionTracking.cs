// Stands in for Xamarin.Essentials.VersionTracking: the app is version 1.0.0, build 1. The versions and
// builds launched before are kept in Preferences, so first launches are told across restarts. Each Track()
// is one launch (the app calls it once, when its main page is made), so a new App in the same process
// counts as a restart.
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
            get { EnsureTracked(); return isFirstLaunchEver; }
        }

        public static bool IsFirstLaunchForCurrentVersion
        {
            get { EnsureTracked(); return isFirstLaunchForCurrentVersion; }
        }

        public static bool IsFirstLaunchForCurrentBuild
        {
            get { EnsureTracked(); return isFirstLaunchForCurrentBuild; }
        }

        /// <summary>
        /// A launch: tells first launches from the stored history, then adds the current version and
        /// build to it.
        /// </summary>
        public static void Track()
        {
            lock (sync)
            {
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

        static void EnsureTracked()
        {
            lock (sync)
            {
                if (!tracked)
                    Track();
            }
        }
    }
}
