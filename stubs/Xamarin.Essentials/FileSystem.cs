// Stands in for Xamarin.Essentials.FileSystem: the app's private files live in "files" under
// HostBridge.DataFolder.
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => Directory.CreateDirectory(Path.Combine(HostBridge.DataFolder, "files")).FullName;
    }
}
