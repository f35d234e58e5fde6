/*
 * Filters and pages a user's orders by date range, status and search text; every field except
 * UserId is nullable.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using System;

namespace Lorredex.Consumer.Mobile.Model.Order
{
    public class UserOrdersInput
    {
        public Guid UserId { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public OrderStatus? Status { get; set; }
        /// <summary>
        /// SkipCount and TakeCount carry the paging window; ActiveCount and CompletedCount are
        /// separate optional counts.
        /// </summary>
        public int? SkipCount { get; set; }
        public int? TakeCount { get; set; }
        public int? ActiveCount { get; set; }
        public int? CompletedCount { get; set; }
        public string SearchString { get; set; }
    }
}
