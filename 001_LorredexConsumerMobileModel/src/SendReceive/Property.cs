using Lorredex.Consumer.Mobile.Model.Platform;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Wrapper for SendReceive service option extra.
    /// </summary>
    public class Property
    {
        /// <summary>
        /// Extra's id; Name and Description hold the translations shown to the user.
        /// </summary>
        public int Key { get; set; }
        public TranslationString Name { get; set; }
        public TranslationString Description { get; set; }
        public string IconPath { get; set; }
    }
}
