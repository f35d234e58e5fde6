/*
 * Plain data holders for postage line items. The base type gives zone, weight and size category
 * each as a nullable id with text, plus quantity and prices. The derived type adds the fields of
 * an item that already exists.
 */
using Lorredex.Consumer.Mobile.Model.SendReceive;
using System;

namespace Lorredex.Consumer.Mobile.Model.BuyPostage
{
    public class BuyPostageItem
    {
        public string CustomerReference { get; set; }
        public Nullable<int> ZoneId { get; set; }
        public string ZoneText { get; set; }
        public Nullable<int> WeightId { get; set; }
        public string WeightText { get; set; }
        public Nullable<int> SizeCategoryId { get; set; }
        public string SizeCategoryText { get; set; }
        public int Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal NetAmount { get; set; }
        public decimal GrossAmount { get; set; }
        
    }
    public class ExistingBuyPostageItem : BuyPostageItem
    {
        public string PostageCode { get; set; }
        /// <summary>
        /// StampsOrderDetailId is a nullable long while StampsOrderId is a nullable int, so the two
        /// ids differ in range.
        /// </summary>
        public Nullable<long> StampsOrderDetailId { get; set; }
        public Nullable<int> StampsOrderId { get; set; }
        public bool IsUsed { get; set; }
        public bool IsExpired { get; set; }
    }
}
