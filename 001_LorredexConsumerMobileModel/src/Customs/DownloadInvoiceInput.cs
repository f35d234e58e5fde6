
/*
 * Identifies an invoice to download by numeric payment type, invoice or PO number and reference
 * code.
 */
namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class DownloadInvoiceInput
    {
        public int PaymentType { get; set; }
        public string InvoiceOrPONumber { get; set; }
        public string ReferenceCode { get; set; }
    }
}
