/*
 * Reports, for one order and service type, whether a payment was attempted.
 */
namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class DIBSPaymentStatusUpdate
    {
        public int ServiceTypeId { get; set; }
        public string OrderReference { get; set; }
        public bool IsAttemptedPayment { get; set; }
    }
}
