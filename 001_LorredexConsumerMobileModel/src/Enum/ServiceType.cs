/*
 * Service categories held in a byte, with explicit values 0 to 13 and Other at 255, the largest
 * value a byte holds.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum
{
    /// <summary>
    /// Values are set explicitly, so reordering members keeps their numbers; new ones must fit
    /// within 0 to 255.
    /// </summary>
    public enum ServiceType : byte
    {
        TrackTrace = 0,
        Proxy = 1,
        Parcel = 2,
        Customs = 3,
        Waybill = 4,
        BuyPostage = 5,
        SendAndReceive = 6,
        CustomsWebPay = 7,
        InvoiceWebPay = 8,
        Plus = 9,
        LMD = 10,
        DomesticConsignment = 11,
        DomesticExpress = 12,
        DomesticIncoming = 13,
        Other = 255
    }
}
