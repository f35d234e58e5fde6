/*
 * App features for metrics, numbered by position from Application = 1 to Browser = 16; zero names
 * none.
 */
namespace Lorredex.Consumer.Mobile.Model.Metrics
{
    public enum MetricAppFeature
    {
        Application = 1, Security, UserProfile, Homepage, SendReceive, BuyPostage, TrackTrace, Customs, MyLorredex, FindPrices, Velverel, Waybill, PaymentsReceipts, RaiseTicket, PayInvoice, Browser
    }
}
