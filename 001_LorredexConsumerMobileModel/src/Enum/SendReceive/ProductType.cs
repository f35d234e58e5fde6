namespace Lorredex.Consumer.Mobile.Model.Enum.SendReceive
{
    public enum ProductType
    {
        /// <summary>
        /// Names hold underscores, so their text form contains them too.
        /// </summary>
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
        Parcel
    }

}
