namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Upload of one document as file content, file name and company name.
    /// </summary>
    public class UploadDocument
    {
        public string FileData { get; set; }

        public string Filename { get; set; }

        /// <summary>
        /// Keeps the name of company uploading the invoice.
        /// </summary>
        public string CompanyName { get; set; }
    }
}
