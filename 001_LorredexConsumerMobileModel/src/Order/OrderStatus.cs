/*
 * Order status choice where All is zero and so the default.
 */
namespace Lorredex.Consumer.Mobile.Model.Order
{
    public enum OrderStatus
    {
        All = 0,
        Active,
        Completed
    }
}
