/*
 * Bundles a payment header with its payments, codes and invoice lines; none of the lists are
 * initialised, so each is null until assigned.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class PaymentRequest
    {
        public PaymentRequestHeader PaymentRequestHeader { get; set; }
        public List<ConsumerPaymentReturn> Payments { get; set; }
        public List<PLUCodes> PLUCodes { get; set; }
        public List<SendReceiveInvoiceLine> InvoiceLines { get; set; }
    }
}
