/*
 * Limits a waybill list to a date range; both bounds may be null.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Order.Waybill
{
    public class GetWaybillsInput
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
