
/*
 * Requests an invoice by numeric id together with a purchase order number.
 */
namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class CCSInvoiceGet
    {
        public int CCSId { get; set; }
        public string PONumber { get; set; }
    }
}
