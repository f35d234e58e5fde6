/*
 * Request giving a shopping list id and its new name.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class RenameShoppingListInput
    {
        public int ShoppingListId { get; set; }
        public string Name { get; set; }
    }
}
