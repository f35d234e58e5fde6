/*
 * Looks up translated strings by path, using primary and secondary JSON dictionaries that are set
 * through SetTranslationDictionaries.
 */
using Newtonsoft.Json.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.Interface
{
    public interface ITranslationHelper
    {
        string GetTranslation(string path);

        bool SetTranslationDictionaries(JObject primary, JObject secondary);
    }
}
