/*
 * Records one payment with a provider: id, currency, status id and text, amount, transaction
 * reference, and request and response times kept as UTC text.
 */
namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class ConsumerPaymentReturn
    {
        public int ConsumerPaymentId { get; set; }
        public string Provider { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// A byte, so status ids range from 0 to 255.
        /// </summary>
        public byte PaymentStatusId { get; set; }
        public string Status { get; set; }
        public decimal Amount { get; set; }
        public string TransactionRef { get; set; }
        public string RequestDateTimeUTC { get; set; }
        public string ProviderResponseDateTimeUTC { get; set; }
    }
}
