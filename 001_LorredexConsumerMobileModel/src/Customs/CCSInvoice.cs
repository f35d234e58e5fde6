/*
 * Holds an invoice total and its lines; InvoiceLines starts as null, and the nullable
 * IsPaidButUpdateFailed may be left unset.
 */
using Lorredex.Consumer.Mobile.Model.Payment;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class CCSInvoice
    {
        public bool? IsPaidButUpdateFailed { get; set; }
        public double TotalAmount { get; set; }
        public List<CCSInvoiceLine> InvoiceLines { get; set; }
    }
}
