
/*
 * Names a document to download by its numeric id and a service type held as a plain int.
 */
namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class CCSDocumentDownload
    {
        public int ServiceType { get; set; }
        public int DocumentId { get; set; }
    }
}
