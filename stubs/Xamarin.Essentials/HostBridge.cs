// No counterpart in Xamarin.Essentials: the host's side of this replacement. The host names the data
// folder, hears what the app hands to the phone (browser, share, app shortcuts, file picker), names the
// file the user picks and taps app shortcuts.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class HostBridge
    {
        static string dataFolder;

        /// <summary>
        /// Where Preferences, SecureStorage and FileSystem.AppDataDirectory live; by default a folder under
        /// the temp folder.
        /// </summary>
        public static string DataFolder
        {
            get { return dataFolder ?? Path.Combine(Path.GetTempPath(), "Xamarin.Essentials"); }
            set { dataFolder = value; }
        }

        /// <summary>
        /// One line for each thing the app hands to the phone: "browser URL", "share TEXT-or-FILE",
        /// "app actions: id1, id2", "file picker PATH" or "file picker cancelled".
        /// </summary>
        public static event Action<string> Reported;

        /// <summary>
        /// The path the next FilePicker.PickAsync returns (then cleared); null: the pick is cancelled.
        /// </summary>
        public static string NextPickedFile { get; set; }

        /// <summary>
        /// The user taps the app shortcut with this id: raises AppActions.OnAppAction for the action
        /// set under it by AppActions.SetAsync. An id that was not set has no shortcut: nothing happens.
        /// </summary>
        public static void RaiseAppAction(string id)
        {
            AppActions.Raise(id);
        }

        internal static void Report(string line)
        {
            Reported?.Invoke(line);
        }
    }
}
