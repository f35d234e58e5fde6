/*
 * Gives view models one storage facade over four back ends: Xamarin.Essentials Preferences for
 * typed key-value settings, SecureStorage for secret strings, the platform IFileService for raw
 * and JSON data files, and FilePicker for choosing a file on the device. Preference reads and
 * writes can target a named shared container or the default one. The JSON helpers serialise with
 * Newtonsoft.Json and hand the text to IFileService, so WriteToDataFile and ReadFromDataFile must
 * use the same file name and type. The file methods depend on the IFileService resolved in the
 * constructor.
 */
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Helpers
{
    public class StorageHelper : IStorageHelper
    {
        /// <summary>
        /// Platform file service resolved once. The data-file methods, SaveFile, LoadFile and
        /// DeleteFile go through it; PickFile does not.
        /// </summary>
        private IFileService fileService;

        public StorageHelper()
        {
            // If no IFileService is registered this is null, and the file methods below throw when
            // called. The preference and secure storage methods still work.
            fileService = DependencyService.Get<IFileService>();
        }

        /// <summary>
        /// Checks only the default preference store.
        /// </summary>
        public bool CheckPreferenceExists(string key)
        {
            return Preferences.ContainsKey(key);
        }

        /// <summary>
        /// Checks the named shared container instead of the default preference store.
        /// </summary>
        public bool CheckPreferenceExists(string key, string sharedContainerKey)
        {
            return Preferences.ContainsKey(key, sharedContainerKey);
        }

        /// <summary>
        /// Returns the task directly; it completes with null when the key has no stored value.
        /// </summary>
        public Task<string> GetSecureValue(string key)
        {
            return SecureStorage.GetAsync(key);
        }

        /// <summary>
        /// Clears every SecureStorage entry for the app, not just keys set here; Preferences are
        /// untouched.
        /// </summary>
        public void RemoveAllSecureStorage()
        {
            SecureStorage.RemoveAll();
        }

        public void RemovePreference(string key, string sharedContainerKey = null)
        {
            // Null and empty container names both mean the default store, the same rule every
            // GetPreference overload uses.
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                Preferences.Remove(key);
            }
            else
            {
                Preferences.Remove(key, sharedContainerKey);
            }
        }

        /// <summary>
        /// Returns whether a stored value existed and was removed.
        /// </summary>
        public bool RemoveSecureValue(string key)
        {
            return SecureStorage.Remove(key);
        }

        /// <summary>
        /// Returns the platform write task; callers should await it before reading the key back.
        /// </summary>
        public Task SetSecureValue(string key, string value)
        {
            return SecureStorage.SetAsync(key, value);
        }

        /// <summary>
        /// Serialises an object to json, and writes it to the Data folder
        /// </summary>
        /// <typeparam name="T">Type of Object</typeparam>
        /// <param name="fileName">Name of file</param>
        /// <param name="data">Data to be written</param>
        public void WriteToDataFile<T>(string fileName, T data)
        {
            //serialize to json
            var fileData = JsonConvert.SerializeObject(data);
            //write the data to file
            fileService.SaveAppData(fileData, fileName);
        }

        /// <summary>
        /// Reads json file from Data folder and deserialises into passed in object type
        /// </summary>
        /// <typeparam name="T">Type of return value</typeparam>
        /// <param name="fileName">File to read</param>
        /// <returns>Deserialised object, or null if no file or file is empty</returns>
        public T ReadFromDataFile<T>(string fileName)
        {
            //read the file
            var fileData = fileService.LoadAppData(fileName);
            //if there is no data, return nothing
            if (string.IsNullOrEmpty(fileData))
            {
                // default(T) is null for a reference type but the zero value for a value type, so
                // ReadFromDataFile<int> on a missing or empty file returns 0.
                return default(T);
            }

            //deserialise the string data
            return JsonConvert.DeserializeObject<T>(fileData);
        }

        /// <summary>
        /// Returns fallbackValue when the key is absent. There is one overload per stored type, and
        /// the fallback's type picks the overload: GetPreference(key, 0) reads an int, while
        /// GetPreference(key, 0L) reads a long.
        /// </summary>
        public bool GetPreference(string key, bool fallbackValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                return Preferences.Get(key, fallbackValue);
            }
            else
            {
                return Preferences.Get(key, fallbackValue, sharedContainerKey);
            }
        }

        public DateTime GetPreference(string key, DateTime fallbackValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                return Preferences.Get(key, fallbackValue);
            }
            else
            {
                return Preferences.Get(key, fallbackValue, sharedContainerKey);
            }
        }

        public double GetPreference(string key, double fallbackValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                return Preferences.Get(key, fallbackValue);
            }
            else
            {
                return Preferences.Get(key, fallbackValue, sharedContainerKey);
            }
        }

        public int GetPreference(string key, int fallbackValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                return Preferences.Get(key, fallbackValue);
            }
            else
            {
                return Preferences.Get(key, fallbackValue, sharedContainerKey);
            }
        }

        public long GetPreference(string key, long fallbackValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                return Preferences.Get(key, fallbackValue);
            }
            else
            {
                return Preferences.Get(key, fallbackValue, sharedContainerKey);
            }
        }

        /// <summary>
        /// A float fallback needs the f suffix, as in GetPreference(key, 1.5f); 1.5 alone selects
        /// the double overload.
        /// </summary>
        public float GetPreference(string key, float fallbackValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                return Preferences.Get(key, fallbackValue);
            }
            else
            {
                return Preferences.Get(key, fallbackValue, sharedContainerKey);
            }
        }

        public string GetPreference(string key, string fallbackValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                return Preferences.Get(key, fallbackValue);
            }
            else
            {
                return Preferences.Get(key, fallbackValue, sharedContainerKey);
            }
        }

        /// <summary>
        /// Writes newValue under key in the container named by sharedContainerKey. Read it back
        /// with the GetPreference overload of the same type, using the same key and container.
        /// </summary>
        public void SetPreference(string key, bool newValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
            else
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
        }

        public void SetPreference(string key, DateTime newValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
            else
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
        }

        public void SetPreference(string key, double newValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
            else
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
        }

        public void SetPreference(string key, int newValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
            else
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
        }

        public void SetPreference(string key, long newValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
            else
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
        }

        public void SetPreference(string key, float newValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
            else
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
        }

        public void SetPreference(string key, string newValue, string sharedContainerKey = null)
        {
            if (string.IsNullOrEmpty(sharedContainerKey))
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
            else
            {
                Preferences.Set(key, newValue, sharedContainerKey);
            }
        }

        /// <summary>
        /// Asks for read permission if it is not already granted, then lets the user pick one file.
        /// Returns null when permission is refused or when FilePicker returns no result, as on
        /// cancel.
        /// </summary>
        public async Task<Mobile.Model.Platform.File> PickFile()
        {
            var readStatus = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (readStatus != PermissionStatus.Granted)
            {
                // Requested at most once per call; a second refusal ends the call with null
                // instead of opening the picker.
                readStatus = await Permissions.RequestAsync<Permissions.StorageRead>();
                if (readStatus != PermissionStatus.Granted)
                {
                    return null;
                }
            }

            var result = await FilePicker.PickAsync();
            if (result != null)
            {
                // The Stream is opened here and handed to the caller, who owns it and must dispose
                // it once read.
                return new Mobile.Model.Platform.File()
                {
                    FileName = result.FileName,
                    FilePath = result.FullPath,
                    MimeType = result.ContentType,
                    Stream = await result.OpenReadAsync()
                };
            }

            return null;
        }

        /// <summary>
        /// Both SaveFile overloads return the string that IFileService.SaveFile returns for the
        /// saved file.
        /// </summary>
        public string SaveFile(byte[] fileAsBytes, string fileName)
        {
            return fileService.SaveFile(fileAsBytes, fileName);
        }

        public string SaveFile(string fileAsString, string fileName)
        {
            return fileService.SaveFile(fileAsString, fileName);
        }

        /// <summary>
        /// Passes straight through to IFileService.LoadFile, so handling of a null or missing name
        /// is that service's.
        /// </summary>
        public byte[] LoadFile(string fileName)
        {
            return fileService.LoadFile(fileName);
        }

        public void DeleteFile(string pDFPath)
        {
           fileService.DeleteFile(pDFPath);
        }
    }
}
