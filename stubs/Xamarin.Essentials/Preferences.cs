// Stands in for Xamarin.Essentials.Preferences: key/value settings, by container (sharedName; null is the
// app's default container), kept in preferences.json in HostBridge.DataFolder.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        /// <summary>
        /// Kept in this JSON file here, while Xamarin.Essentials uses the platform's own preference
        /// store (SharedPreferences on Android).
        /// </summary>
        const string FileName = "preferences.json";
        const string DefaultSharedName = "xamarinessentials";

        public static bool ContainsKey(string key) => ContainsKey(key, null);

        public static bool ContainsKey(string key, string sharedName)
        {
            lock (JsonFileStore.Sync)
            {
                var containers = JsonFileStore.Read<Dictionary<string, Dictionary<string, JToken>>>(FileName);
                return containers.TryGetValue(sharedName ?? DefaultSharedName, out var container) && container.ContainsKey(key);
            }
        }

        public static void Remove(string key) => Remove(key, null);

        public static void Remove(string key, string sharedName)
        {
            lock (JsonFileStore.Sync)
            {
                var containers = JsonFileStore.Read<Dictionary<string, Dictionary<string, JToken>>>(FileName);
                if (containers.TryGetValue(sharedName ?? DefaultSharedName, out var container) && container.Remove(key))
                    JsonFileStore.Write(FileName, containers);
            }
        }

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, null);
        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, null);
        public static int Get(string key, int defaultValue) => Get(key, defaultValue, null);
        public static double Get(string key, double defaultValue) => Get(key, defaultValue, null);
        public static float Get(string key, float defaultValue) => Get(key, defaultValue, null);
        public static long Get(string key, long defaultValue) => Get(key, defaultValue, null);
        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, null);

        public static string Get(string key, string defaultValue, string sharedName) => GetValue(key, defaultValue, sharedName);
        public static bool Get(string key, bool defaultValue, string sharedName) => GetValue(key, defaultValue, sharedName);
        public static int Get(string key, int defaultValue, string sharedName) => GetValue(key, defaultValue, sharedName);
        public static double Get(string key, double defaultValue, string sharedName) => GetValue(key, defaultValue, sharedName);
        public static float Get(string key, float defaultValue, string sharedName) => GetValue(key, defaultValue, sharedName);
        public static long Get(string key, long defaultValue, string sharedName) => GetValue(key, defaultValue, sharedName);

        /// <summary>
        /// Dates are kept as DateTime.ToBinary, so they come back with their Kind.
        /// </summary>
        public static DateTime Get(string key, DateTime defaultValue, string sharedName) => DateTime.FromBinary(GetValue(key, defaultValue.ToBinary(), sharedName));

        public static void Set(string key, string value) => Set(key, value, null);
        public static void Set(string key, bool value) => Set(key, value, null);
        public static void Set(string key, int value) => Set(key, value, null);
        public static void Set(string key, double value) => Set(key, value, null);
        public static void Set(string key, float value) => Set(key, value, null);
        public static void Set(string key, long value) => Set(key, value, null);
        public static void Set(string key, DateTime value) => Set(key, value, null);

        /// <summary>
        /// Setting a null string removes the key.
        /// </summary>
        public static void Set(string key, string value, string sharedName)
        {
            if (value == null)
                Remove(key, sharedName);
            else
                SetValue(key, value, sharedName);
        }

        public static void Set(string key, bool value, string sharedName) => SetValue(key, value, sharedName);
        public static void Set(string key, int value, string sharedName) => SetValue(key, value, sharedName);
        public static void Set(string key, double value, string sharedName) => SetValue(key, value, sharedName);
        public static void Set(string key, float value, string sharedName) => SetValue(key, value, sharedName);
        public static void Set(string key, long value, string sharedName) => SetValue(key, value, sharedName);
        public static void Set(string key, DateTime value, string sharedName) => SetValue(key, value.ToBinary(), sharedName);

        /// <summary>
        /// The stored value as T; defaultValue when the key is absent or holds a value that is not a T.
        /// </summary>
        static T GetValue<T>(string key, T defaultValue, string sharedName)
        {
            lock (JsonFileStore.Sync)
            {
                var containers = JsonFileStore.Read<Dictionary<string, Dictionary<string, JToken>>>(FileName);
                if (!containers.TryGetValue(sharedName ?? DefaultSharedName, out var container) || !container.TryGetValue(key, out var token))
                    return defaultValue;

                try
                {
                    return token.ToObject<T>();
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }
        }

        static void SetValue<T>(string key, T value, string sharedName)
        {
            lock (JsonFileStore.Sync)
            {
                var containers = JsonFileStore.Read<Dictionary<string, Dictionary<string, JToken>>>(FileName);
                if (!containers.TryGetValue(sharedName ?? DefaultSharedName, out var container))
                    containers[sharedName ?? DefaultSharedName] = container = new Dictionary<string, JToken>();

                container[key] = JToken.FromObject(value);
                JsonFileStore.Write(FileName, containers);
            }
        }
    }
}
