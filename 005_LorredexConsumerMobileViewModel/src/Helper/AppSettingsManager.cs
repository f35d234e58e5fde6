using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    /// <summary>
    /// App settings read once from the appsettings.json embedded in this assembly.
    /// </summary>
    public static class AppSettingsManager
    {
        private const string ResourceName = "Lorredex.Consumer.Mobile.ViewModel.appsettings.json";

        private static Dictionary<string, string> settings;

        /// <summary>
        /// Indexed by key; a key that is not in the file throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, string> Settings
        {
            get
            {
                if (settings == null)
                {
                    using var stream = typeof(AppSettingsManager).Assembly.GetManifestResourceStream(ResourceName);
                    using var reader = new StreamReader(stream);
                    settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
                }
                return settings;
            }
        }
    }
}
