/*
 * Describes one payment or receipt entry and exposes its text invoice date as a nullable DateTime.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class PaymentAndReceiptItem
    {
        public Enum.ServiceType ServiceTypeId { get; set; }
        public string LorredexId { get; set; }
        public string InvoiceNo { get; set; }
        public string InvoiceDate { get; set; }
        public decimal Amount { get; set; }
        public bool IsPaid { get; set; }

        public DateTime? InvoiceDateTime
        {
            get
            {
                DateTime dt;

                // TryParse reads the text with the current culture, so the same string can give
                // different dates on differently set devices; null, empty or unreadable text
                // returns null instead of throwing.
                if (DateTime.TryParse(this.InvoiceDate, out dt))
                {
                    return dt;
                }
                else
                {
                    return null;
                }
            }
        }
       
    }
}
