/*
 * Holds an invoice's customer, number, date, amounts before and after VAT, the VAT, the
 * outstanding amount and an optional IsPaidButUpdateFailed flag.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class PaymentInfo
    {
        public string CustomerNumber { get; set; }
        public string CustomerName { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        /// <summary>
        /// These amounts are stored independently; nothing here derives the total from the net
        /// amount and VAT.
        /// </summary>
        public decimal TotalAmountExcVAT { get; set; }
        public decimal VATAmount { get; set; }
        public decimal TotalAmountIncVAT { get; set; }
        public decimal OutstandingAmount { get; set; }
        public bool? IsPaidButUpdateFailed { get; set; }
    }
}
