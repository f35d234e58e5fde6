/*
 * Kinds of order in the list, with Unknown as the zero default.
 */
namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders
{
    public enum OrderType
    {
        Unknown = 0,
        BuyPostage = 1,
        SendReceive = 2,
        Customs = 3,
        Waybill = 4
    }
}
