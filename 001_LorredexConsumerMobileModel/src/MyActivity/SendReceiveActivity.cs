/*
 * Summarises one send or receive order for the activity list: reference, barcode, request date,
 * recipient name, amount still outstanding and an optional IsPaidButUpdateFailed flag.
 */
using Lorredex.Consumer.Mobile.Model.Order.Waybill;
using System;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class SendReceiveActivity
    {
        public string OrderReference { get; set; }
        public string BarCode { get; set; }
        public DateTime RequestDate { get; set; }
        public string RecipientName { get; set; }
        public decimal AmountOutstanding { get; set; }
        public bool? IsPaidButUpdateFailed { get; set; }
    }
}
