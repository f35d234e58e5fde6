/*
 * One entry in a shopping list, linking an optional product with its price, validity and bought
 * state.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ShoppingListProductsList
    {
        public int ShoppingListItemId { get; set; }
        /// <summary>
        /// ProductId, ValidUntil and Price may be null, so code reading them must handle items with
        /// no product, date or price.
        /// </summary>
        public int? ProductId { get; set; }
        public string ImageData { get; set; }
        public DateTime? ValidUntil { get; set; }
        public string RetailerName { get; set; }
        public string MetaData { get; set; }
        public decimal? Price { get; set; }
        public string ProductName { get; set; }
        public string ProductItemName { get; set; }
        public bool IsBought { get; set; }
        public DateTime AddedOn { get; set; }
    }
}
