using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Send&amp;Receive Input for download receipt
    /// </summary>
    public class DownloadReceiptInput
    {

        /// <summary>
        /// Keeps the language code.
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// Keeps the order reference.
        /// </summary>
        public string OrderReference { get; set; }
    }
}
