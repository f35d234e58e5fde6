using System.Collections.Generic;
using Lorredex.Consumer.Mobile.Model.Velverel;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    /// <summary>
    /// A shopping list kept on the device for a user who is not logged in. The lists are saved to
    /// and read from "guestLists.txt" as JSON, so every member is a plain settable property.
    /// </summary>
    public class GuestShoppingListViewModel
    {
        /// <summary>
        /// Numbered on the device: one more than the highest id already held, starting at 1.
        /// </summary>
        public int GuestListId { get; set; }

        public bool IsActive { get; set; }

        public string ShoppingListName { get; set; }

        /// <summary>
        /// Starts empty, so products can be added to a list that was just created.
        /// </summary>
        public List<ShoppingListProductsList> Items { get; set; } = new List<ShoppingListProductsList>();
    }
}
