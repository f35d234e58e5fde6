/*
 * Carries a bought flag for one shopping list item id.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ShoppingListItemIsBought
    {
        public int ShoppingListItemId { get; set; }
        public bool IsBought { get; set; }
    }
}
