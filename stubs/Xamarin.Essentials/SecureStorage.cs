// Stands in for Xamarin.Essentials.SecureStorage: string secrets by key, kept in securestorage.json in
// HostBridge.DataFolder (the phone keeps them encrypted in its keystore).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        const string FileName = "securestorage.json";

        /// <summary>
        /// The value under key, or null when there is none.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));

            lock (JsonFileStore.Sync)
            {
                var values = JsonFileStore.Read<Dictionary<string, string>>(FileName);
                return Task.FromResult(values.TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            lock (JsonFileStore.Sync)
            {
                var values = JsonFileStore.Read<Dictionary<string, string>>(FileName);
                values[key] = value;
                JsonFileStore.Write(FileName, values);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when there was a value under key.
        /// </summary>
        public static bool Remove(string key)
        {
            lock (JsonFileStore.Sync)
            {
                var values = JsonFileStore.Read<Dictionary<string, string>>(FileName);
                if (!values.Remove(key))
                    return false;

                JsonFileStore.Write(FileName, values);
                return true;
            }
        }

        public static void RemoveAll()
        {
            lock (JsonFileStore.Sync)
            {
                JsonFileStore.Write(FileName, new Dictionary<string, string>());
            }
        }
    }
}
