/*
 * Summarises one postage order for the activity list: id, reference, creation time, item count,
 * total price and a paid flag that may be unset.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class BuyPostageActivity
    {
        public int StampsOrderId { get; set; }
        public string StampsOrderReference { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int OrderItemCount { get; set; }
        public decimal TotalPrice { get; set; }
        public bool? IsPaid { get; set; }
    }
}
