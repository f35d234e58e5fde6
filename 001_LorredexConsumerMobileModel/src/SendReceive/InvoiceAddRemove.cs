using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// One request type serves both add and remove, chosen by IsRemove.
    /// </summary>
    public class InvoiceAddRemove
    {
        /// <summary>
        /// Key is set to 6.
        /// </summary>
        public int ApplicationId { get; set; } = 6;

        /// <summary>
        /// Invoice file data.
        /// </summary>
        public string FileData { get; set; }

        /// <summary>
        /// If set to true it's the remove of invoice instead of add.
        /// </summary>
        public bool IsRemove { get; set; }

        /// <summary>
        /// Order reference
        /// </summary>
        public string OrderReference { get; set; }

        /// <summary>
        /// Uploaded invoice filename
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Keeps the name of company uploading the invoice.
        /// </summary>
        public string CompanyName { get; set; }
    }
}
