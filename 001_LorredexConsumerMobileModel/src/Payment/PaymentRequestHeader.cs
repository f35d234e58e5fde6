/*
 * Holds the summary of one payment request: company, customer and contact details, order, invoice
 * and tracking references, currency, status, method, and totals with VAT. Payment state is spread
 * over AttemptedPaymentYN, IsPaid and IsPaidButUpdateFailed, the last two nullable so they can be
 * left unknown.
 */
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class PaymentRequestHeader
    {
        public string CompanyName { get; set; }
        public bool AttemptedPaymentYN { get; set; }
        public bool? IsPaid { get; set; } 
        public bool? IsPaidButUpdateFailed { get; set; }
        public string Currency { get; set; }
        public string Status { get; set; }
        public string OrderNo { get; set; }
        public string Service { get; set; }
        public int? ProductId { get; set; }
        public string ExternalOrderRef { get; set; }
        public string Address { get; set; }
        public string DisplayTitle { get; set; }        
        public string InvoiceNo { get; set; }
        /// <summary>
        /// InvoiceDate is text, as in PaymentAndReceiptItem, so any date handling must parse it
        /// first.
        /// </summary>
        public string InvoiceDate { get; set; }
        public string CustomerNo { get; set; }
        public string PaymentMethod { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal VATAmount { get; set; }
        public string TrackingCode { get; set; }
        public int? CustomerProfileId { get; set; }
        public string CustomerName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string Comments { get; set; }
    }
}
