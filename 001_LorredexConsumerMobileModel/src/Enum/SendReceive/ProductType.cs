/*
 * Kinds of shipping product, numbered by position from Unknown at zero, each later member one more
 * than the one before.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum.SendReceive
{
    /// <summary>
    /// Position sets each value, so Sea_Freight is 2, Air_Freight 3 and NordenOgLokalDestination
    /// 37; inserting or reordering members shifts every later number, and a number kept elsewhere
    /// would then name another member.
    /// </summary>
    public enum ProductType
    {
        Unknown = 0,
        DomesticTransport,
        Sea_Freight,
        Air_Freight,
        Postage,
        DHL,
        Sea_Parcel,
        Air_Parcel,
        Postage_Plus,
        FedEx,
        Parcel,
        Letter,
        LetterInternational,
        LetterIntlTracked,
        ParcelIntlTracked,
        Express,
        GlobalExpress,
        EMS,
        EMSTracked,
        Tracked,
        Standard,
        Specialist,
        UnassessablePackage,
        DepotParcel,
        Domestic_Airmail_Parcel,
        Domestic_Express_Letter,
        Intl_Airmail_Label_EMD,
        Intl_Airmail_Label_EMD_Cash,
        Intl_Airmail_Parcel_EMD,
        Intl_Airmail_Parcel_EMD_Cash,
        Intl_Express_Letter_EMD,
        Intl_Express_Letter_EMD_Cash,
        LocalDestination,
        LocalInternationalDestination1,
        LocalInternationalDestination2,
        InternationalDestination,
        UtaneFyriDestination,
        NordenOgLokalDestination
    }

}
