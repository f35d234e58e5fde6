/*
 * Ranges for filtering the order list; SpecificDates is the zero default.
 */
namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders
{
    public enum OrderListFilterRange
    {
        SpecificDates = 0,
        ThreeMonths = 1,
        SixMonths = 2
    }
}
