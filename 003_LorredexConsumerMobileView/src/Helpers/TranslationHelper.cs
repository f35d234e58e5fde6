/*
 * Turns dotted translation keys into text by walking two JSON trees, a primary and a secondary
 * fallback, one path segment at a time. SetTranslationDictionaries supplies the trees, and until
 * it is called every lookup returns a fallback label. At each segment GetTranslation checks the
 * primary tree before the secondary one and returns the first string found at the last segment. It
 * also records each key as found in the primary tree, found in the secondary tree, or missing, in
 * a TranslationRecord created by the constructor.
 */
using Newtonsoft.Json.Linq;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Lorredex.Consumer.Mobile.View.Helpers
{
    public class TranslationHelper : ITranslationHelper
    {
        /// <summary>
        /// When this is false, the constructor leaves TranslationRecord null and the Add methods
        /// return before using it.
        /// </summary>
        private bool logKeys = true;

        /// <summary>
        /// Both flags default to false, so a miss returns only the last segment, for example
        /// "Login.Button.Submit" gives "Submit"; when set, they return the whole path or append the
        /// locale with no separator.
        /// </summary>
        private bool showFullPathIfNotFound;
        private bool showLocaleIfNotFound;

        private JObject primaryTranslationDictionary;
        private JObject secondaryTranslationDictionary;

        public TranslationHelper()
        {
            if (logKeys)
                TranslationRecord = new TranslationRecord();
        }

        public TranslationRecord TranslationRecord { get; set; }

        /// <summary>
        /// Adds the key at most once and creates the list on first use; AddFallbackKey and
        /// AddTranslatedKey follow the same pattern for their own lists.
        /// </summary>
        private void AddMissingKey(string key)
        {
            if (!logKeys)
                return;

            if (TranslationRecord.MissingTranslation == null)
            {
                TranslationRecord.MissingTranslation = new List<string>();
            }
            else if (TranslationRecord.MissingTranslation.Contains(key))
            {
                return;
            }
            TranslationRecord.MissingTranslation.Add(key);
        }
        private void AddFallbackKey(string key)
        {
            if (!logKeys)
                return;

            if (TranslationRecord.TranslationsFromWeb == null)
            {
                TranslationRecord.TranslationsFromWeb = new List<string>();
            }
            else if (TranslationRecord.TranslationsFromWeb.Contains(key))
            {
                return;
            }
            TranslationRecord.TranslationsFromWeb.Add(key);
        }
        private void AddTranslatedKey(string key)
        {
            if (!logKeys)
                return;

            if (TranslationRecord.HasMobileTranslation == null)
            {
                TranslationRecord.HasMobileTranslation = new List<string>();
            }
            else if (TranslationRecord.HasMobileTranslation.Contains(key))
            {
                return;
            }
            TranslationRecord.HasMobileTranslation.Add(key);
        }

        public string GetTranslation(string path)
        {
            // Debug mode returns the raw key so it shows on screen; a null or empty path is
            // returned unchanged.
            if (MainViewModel.IsDebugMode || string.IsNullOrEmpty(path))
                return path;

            var names = path.Split('.');

            // If no translation is set.
            if (primaryTranslationDictionary == null && secondaryTranslationDictionary == null)
            {
                LoggingHelper.LogMissingTranslation(path, MainViewModel.Locale);
                return (showFullPathIfNotFound ? path : names.Last()) + (showLocaleIfNotFound ? MainViewModel.Locale : string.Empty);
            }

            var pObjekts = primaryTranslationDictionary;
            var sObjekts = secondaryTranslationDictionary;

            foreach (string name in names)
            {
                // Set when the primary tree lacks this segment, so the secondary tree must supply
                // it or the lookup fails.
                bool usePrimaryTranslationFromPreviousIteration = false;

                // For example, with primary {"A":{}}, secondary {"A":{"B":"y"}} and path "A.B":
                // both trees step into "A", then the primary lacks "B", so "y" comes from the
                // secondary tree and is recorded as a fallback.
                if (pObjekts?.ContainsKey(name) == true)
                {
                    var obj = pObjekts[name];

                    if (name == names.Last() && obj.Type == JTokenType.String)
                    {
                        AddTranslatedKey(path);
                        return obj.ToString();
                    }
                    else if (obj.Type == JTokenType.Object)
                    {
                        pObjekts = obj as JObject;
                    }
                    else
                    {
                        // An array, number or other non-object value in the middle of the path, or
                        // a non-string value at its end, is logged but not recorded as missing.
                        LoggingHelper.LogMissingTranslation(path, MainViewModel.Locale);
                        return (showFullPathIfNotFound ? path : names.Last()) + (showLocaleIfNotFound ? MainViewModel.Locale : string.Empty);
                    }
                }
                else if(sObjekts != null)
                {
                    /* Jump out - The path has not ending in main translation but may found in secondary translation */
                    usePrimaryTranslationFromPreviousIteration = true;
                    // The primary tree is dropped for the rest of the path, so later segments take
                    // this branch again and only the secondary tree can match.
                    pObjekts = null;
                }
                else
                {
                    AddMissingKey(path);
                    LoggingHelper.LogMissingTranslation(path, MainViewModel.Locale);
                    return (showFullPathIfNotFound ? path : names.Last()) + (showLocaleIfNotFound ? MainViewModel.Locale : string.Empty);
                }

                if (sObjekts?.ContainsKey(name) == true)
                {
                    var obj = sObjekts[name];

                    if (name == names.Last() && obj.Type == JTokenType.String)
                    {
                        AddFallbackKey(path);
                        return obj.ToString();
                    }
                    else if (obj.Type == JTokenType.Object)
                    {
                        sObjekts = obj as JObject;
                    }
                    else
                    {
                        LoggingHelper.LogMissingTranslation(path, MainViewModel.Locale);
                        return (showFullPathIfNotFound ? path : names.Last()) + (showLocaleIfNotFound ? MainViewModel.Locale : string.Empty);
                    }
                }
                else
                {
                    /*
                     * Skip if missing in fallback translation, translations migt follow an other structure.
                     * Warn if Main translation has no translation.
                     */
                    if(usePrimaryTranslationFromPreviousIteration)
                    {
                        AddMissingKey(path);
                        LoggingHelper.LogMissingTranslation(path, MainViewModel.Locale);
                        return (showFullPathIfNotFound ? path : names.Last()) + (showLocaleIfNotFound ? MainViewModel.Locale : string.Empty);
                    }
                    
                    // From here on only the primary tree is followed, and if it later misses too,
                    // the lookup ends in the missing branch above.
                    sObjekts = null;
                }
                
            }
            // This is reached when every segment led into an object, for example path "A" where
            // "A" holds a nested object.
            AddMissingKey(path);
            LoggingHelper.LogMissingTranslation(path, MainViewModel.Locale);
            return (showFullPathIfNotFound ? path : names.Last()) + (showLocaleIfNotFound ? MainViewModel.Locale : string.Empty); // return name for release mode.
        }

        /// <summary>
        /// Either tree may be null, the previous pair is replaced, the record of keys is kept, and
        /// the result is always true.
        /// </summary>
        public bool SetTranslationDictionaries(JObject primary, JObject secondary)
        {
            primaryTranslationDictionary = primary;
            secondaryTranslationDictionary = secondary;
            return true;
        }
    }

    /// <summary>
    /// Each list stays null until the first key of its kind is recorded.
    /// </summary>
    public class TranslationRecord
    {
        public List<string> HasMobileTranslation { get; set; }
        public List<string> TranslationsFromWeb { get; set; }
        public List<string> MissingTranslation { get; set; }
    }
}
