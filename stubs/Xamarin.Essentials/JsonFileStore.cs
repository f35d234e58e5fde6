// No counterpart in Xamarin.Essentials: the JSON files in HostBridge.DataFolder that stand in for the
// phone's preference and keystore storage. Each call reads or writes the file, so values outlive the app.
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    internal static class JsonFileStore
    {
        internal static readonly object Sync = new object();

        // Strings that look like dates stay strings.
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        internal static T Read<T>(string fileName) where T : new()
        {
            var path = Path.Combine(HostBridge.DataFolder, fileName);
            if (!File.Exists(path))
                return new T();

            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), settings) ?? new T();
        }

        internal static void Write<T>(string fileName, T data)
        {
            Directory.CreateDirectory(HostBridge.DataFolder);
            File.WriteAllText(Path.Combine(HostBridge.DataFolder, fileName), JsonConvert.SerializeObject(data, Formatting.Indented));
        }
    }
}
