/*
 * Asks for payment details by numeric payment type, invoice or PO number, and reference code;
 * DownloadInvoiceInput carries the same three fields.
 */
namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class PaymentInfoRequest
    {
        public int PaymentType { get; set; }        
        public string InvoiceOrPONumber { get; set; }
        public string ReferenceCode { get; set; }
    }
}
