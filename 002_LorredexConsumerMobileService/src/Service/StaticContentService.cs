/*
 * Loads translation dictionaries and the static content document. Each method catches any
 * exception, logs only its message together with the method name through ErrorService, and returns
 * null, so callers have to handle null instead of catching errors. The primary and backup
 * dictionary calls differ only in their endpoint path.
 */
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Service.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    public static class StaticContentService
    {
        /// <summary>
        /// Set once when the class is initialized; later changes to RestServices.ApiUrl are not
        /// seen here, while GetStaticContent reads ContentUrl on each call.
        /// </summary>
        private static string staticContentUrl = RestServices.ApiUrl;

        public static async Task<JObject> GetPrimaryTranslationDictionary(string localeCode)
        {
            try
            {
                string data = await RestServices.GetServiceData<string>($"{staticContentUrl}/api/StaticContent/m_TranslationDictionary/{localeCode}");
                // A null string, or JSON that is not an object, makes Parse throw, and the catch
                // turns that into null.
                return JObject.Parse(data);
            }
            catch (Exception e)
            {
                // Only the message is logged; the stack trace is dropped.
                ErrorService.LogError(e.Message, nameof(GetPrimaryTranslationDictionary), null);
                return null;
            }
        }

        public static async Task<JObject> GetBackupTranslationDictionary(string localeCode)
        {
            try
            {
                // Same as the primary call but on the path without the "m_" prefix.
                string data = await RestServices.GetServiceData<string>($"{staticContentUrl}/api/StaticContent/TranslationDictionary/{localeCode}");
                return JObject.Parse(data);
            }
            catch (Exception e)
            {
                ErrorService.LogError(e.Message, nameof(GetBackupTranslationDictionary), null);
                return null;
            }
        }

        public static async Task<StaticContentContainer> GetStaticContent()
        {
            try
            {
                // Returns the typed result directly, so there is no parse step; errors raised by
                // the fetch still end in the catch below.
                return await RestServices.GetServiceData<StaticContentContainer>($"{RestServices.ContentUrl}/GetJSON.Mobile.json");
            }
            catch (Exception e)
            {
                ErrorService.LogError(e.Message, nameof(GetStaticContent), null);
                return null;
            }
        }
    }
}
