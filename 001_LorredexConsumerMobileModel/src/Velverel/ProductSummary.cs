/*
 * ProductsFilterable pairs a product list with applicable categories; each ProductSummary carries
 * ids, an offer end date, name, price, retailer, image data and PageIndex.
 */
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ProductsFilterable
    {
        public List<ProductSummary> ProductList { get; set; }
        public List<ApplicableCategories> ApplicableCategories { get; set; }
    }

    public class ProductSummary
    {
        public int ProductId { get; set; }
        public int BrochureId { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date is DateTime.MinValue.
        /// </summary>
        public DateTime OfferUntilDate { get; set; }
        public int PublisherId { get; set; }
        public int CategoryId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Price is a string here, while ShoppingListProductsList holds it as a nullable decimal,
        /// so moving between them needs parsing.
        /// </summary>
        public string Price { get; set; }
        public string RetailerName { get; set; }
        public string ImageData { get; set; }
        public int PageIndex { get; set; }
    }
}
