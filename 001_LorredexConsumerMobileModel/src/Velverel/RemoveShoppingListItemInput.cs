/*
 * Names one item by its id together with the id of the list holding it.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class RemoveShoppingListItemInput
    {
        public int ShoppingListId { get; set; }
        public int ShoppingListItemId { get; set; }
    }
}
