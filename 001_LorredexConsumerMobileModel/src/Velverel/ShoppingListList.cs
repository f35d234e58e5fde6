/*
 * Summary row for a shopping list: id, name, creation time, item count and activity.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ShoppingListList
    {
        public int ShoppingListId { get; set; }
        public string ShoppingListName { get; set; }
        public DateTime CreatedOn { get; set; }
        public int ItemsCount { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedOn, so a list may have no recorded last activity.
        /// </summary>
        public DateTime? LastActiveDateTime { get; set; }
        public bool IsActive { get; set; }

    }
}
