/*
 * Describes one invoice line for a send or receive order, with the same quantity, price and date
 * fields as CCSInvoiceLine.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class SendReceiveInvoiceLine
    {
        /// <summary>
        /// SequenceNo is a non-nullable int and OrderItemId an int, whereas CCSInvoiceLine has a
        /// nullable InvoiceLineNo and a long OrderItemId.
        /// </summary>
        public int SequenceNo { get; set; }
        public int? OrderItemId { get; set; }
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
