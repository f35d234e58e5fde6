/*
 * Order stages numbered from 1 (Quote) to 5 (Delivered); zero matches no member.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum.SendReceive
{
    public enum OrderState
    {
        Quote = 1,
        Order = 2,
        Paid = 3,
        Shipped = 4,
        Delivered = 5
    }
}
