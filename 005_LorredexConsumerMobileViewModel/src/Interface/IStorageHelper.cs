/*
 * Wraps device storage in three groups: secure key-value storage, typed preferences, and files.
 * Secure reads and writes are asynchronous, while removal is synchronous and returns a bool.
 * Preferences have matching get and set overloads for each value type, and each takes an optional
 * shared container key that defaults to null.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Platform;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.ViewModel.Interface
{
    public interface IStorageHelper
    {
        Task<string> GetSecureValue(string key);
        Task SetSecureValue(string key, string value);
        bool RemoveSecureValue(string key);
        void RemoveAllSecureStorage();

        /// <summary>
        /// The overload is chosen by the fallback's type, so a literal like 0 picks int while 0L
        /// picks long.
        /// </summary>
        bool GetPreference(string key, bool fallbackValue, string sharedContainerKey = null);
        DateTime GetPreference(string key, DateTime fallbackValue, string sharedContainerKey = null);
        double GetPreference(string key, double fallbackValue, string sharedContainerKey = null);
        int GetPreference(string key, int fallbackValue, string sharedContainerKey = null);
        long GetPreference(string key, long fallbackValue, string sharedContainerKey = null);
        float GetPreference(string key, float fallbackValue, string sharedContainerKey = null);
        string GetPreference(string key, string fallbackValue, string sharedContainerKey = null);

        void SetPreference(string key, bool newValue, string sharedContainerKey = null);
        void SetPreference(string key, DateTime newValue, string sharedContainerKey = null);
        void SetPreference(string key, double newValue, string sharedContainerKey = null);
        void SetPreference(string key, int newValue, string sharedContainerKey = null);
        void SetPreference(string key, long newValue, string sharedContainerKey = null);
        void SetPreference(string key, float newValue, string sharedContainerKey = null);
        void SetPreference(string key, string newValue, string sharedContainerKey = null);

        void RemovePreference(string key, string sharedContainerKey = null);

        bool CheckPreferenceExists(string key, string sharedContainerKey = null);

        Task<File> PickFile();

        /// <summary>
        /// Both overloads take content plus a file name and return a string; LoadFile reads the
        /// bytes back by file name.
        /// </summary>
        string SaveFile(byte[] fileAsBytes, string fileName);
        string SaveFile(string fileAsString, string fileName);
        byte[] LoadFile(string fileName);
        /// <summary>
        /// Generic pair for storing and reading a typed object under a file name.
        /// </summary>
        void WriteToDataFile<T>(string fileName, T data);
        T ReadFromDataFile<T>(string fileName);
        void DeleteFile(string pDFPath);
    }
}
