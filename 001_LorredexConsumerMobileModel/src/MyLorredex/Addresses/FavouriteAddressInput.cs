
/*
 * Marks or unmarks one saved address, chosen by id, as a favourite.
 */
namespace Lorredex.Consumer.Mobile.Model.MyLorredex.Addresses
{
    public class FavouriteAddressInput
    {
        public int AddressId { get; set; }
        public bool IsFavourite { get; set; }
    }
}
