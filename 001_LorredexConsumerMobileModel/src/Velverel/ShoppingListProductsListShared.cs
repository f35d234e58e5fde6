/*
 * A whole shopping list as fetched through sharing: the same header fields as ShoppingListList
 * followed by its product entries.
 */
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ShoppingListProductsListShared
    {
        public int ShoppingListId { get; set; }
        public string ShoppingListName { get; set; }
        public DateTime CreatedOn { get; set; }
        public int ItemsCount { get; set; }
        public DateTime? LastActiveDateTime { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Starts null; ItemsCount is a separate field, so nothing here keeps it equal to
        /// Products.Count.
        /// </summary>
        public List<ShoppingListProductsList> Products { get; set; }
    }
}
