/*
 * Share request with list id, language code and a role given as a string, not RoleType.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ShoppingListShare
    {
        public string LanguageCode { get; set; }
        public string Role { get; set; }
        public int ShoppingListId { get; set; }
    }
}
