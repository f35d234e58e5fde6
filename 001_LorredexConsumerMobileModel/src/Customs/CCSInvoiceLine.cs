/*
 * Describes one invoice line with quantity, prices and usage or expiry dates; every field is
 * nullable, so any of them may be missing.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class CCSInvoiceLine
    {
        public int? InvoiceLineNo { get; set; }
        /// <summary>
        /// OrderItemId is a long here, while SendReceiveInvoiceLine uses an int for the field of
        /// the same name.
        /// </summary>
        public long? OrderItemId { get; set; }
        public string SKUNo { get; set; }
        public string Description { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? UnitPrice { get; set; }
        public decimal? NetAmount { get; set; }
        public decimal? GrossAmount { get; set; }
        public DateTime? UsedDateTime { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public bool? IsExpired { get; set; }
    }
}
