using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Send&amp;Receive Input for get order
    /// </summary>
    public class OrderGetInput
    {
        /// <summary>
        /// Order reference.
        /// </summary>
        public string OrderReference { get; set; }

        /// <summary>
        /// Keeps the language code.
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// The only constructor, so callers must always supply reference and language.
        /// </summary>
        public OrderGetInput(string reference, string language)
        {
            OrderReference = reference;
            LanguageCode = language;
        }
    }
}
