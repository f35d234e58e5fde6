/*
 * Describes one order in a user's order list: ids, references, tracking code, sender and receiver
 * names, service and product type ids, completion and payment state, and its key dates.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using System;

namespace Lorredex.Consumer.Mobile.Model.Order
{
    public class UserOrder
    {
        public int ItemId { get; set; }
        public string OrderReference { get; set; }
        public string CustomerReference { get; set; }
        public string TrackingCode { get; set; }
        public string FromName { get; set; }
        public string ToName { get; set; }
        /// <summary>
        /// Service and product types are raw ints here, not enums, so nothing checks them against
        /// an enum's values.
        /// </summary>
        public int ServiceTypeId { get; set; }
        public int? ProductTypeId { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsPaid { get; set; }
        public int? EventTypeId { get; set; }
        public DateTime? CreatedDateTime { get; set; }
        public DateTime? EstimatedDeliveryDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }
}
