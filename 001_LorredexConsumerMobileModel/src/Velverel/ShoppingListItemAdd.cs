/*
 * New list item; ProductId may be null, leaving ItemName as the item's only text.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ShoppingListItemAdd
    {
        public int ShoppingListId { get; set; }
        public int? ProductId { get; set; }
        public string ItemName { get; set; }
    }
}
