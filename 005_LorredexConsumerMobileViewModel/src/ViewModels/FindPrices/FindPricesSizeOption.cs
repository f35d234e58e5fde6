namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.FindPrices
{
    public enum FindPricesSizeOption
    {
        /// <summary>
        /// Default value until the user chooses an size option
        /// </summary>
        Unselected = 0,
        /// <summary>
        /// Values are implicit, so Letter=1, Parcel=2 and LargeShipment=3. Inserting a member
        /// earlier shifts the ones after it.
        /// </summary>
        Letter,
        Parcel,
        LargeShipment
    }
}
