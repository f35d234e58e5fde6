namespace Lorredex.Consumer.Mobile.Model.Enum.SendReceive
{
    public enum SendReceiveAddressType
    {
        /// <summary>
        /// Unselected is -1, so AccountAddress is 0 and LorredexLogistics is 2.
        /// </summary>
        Unselected = -1,
        AccountAddress,
        NewAddress,
        LorredexLogistics,
        Customer,
        Commercial
    }
}
