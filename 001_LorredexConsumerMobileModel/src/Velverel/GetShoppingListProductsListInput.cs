/*
 * Request for one shopping list's products by list id; IsIncludeImage starts false.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class GetShoppingListProductsListInput
    {
        public int ShoppingListId { get; set; }
        public string LanguageCode { get; set; }
        public bool IsIncludeImage { get; set; }
    }
}
