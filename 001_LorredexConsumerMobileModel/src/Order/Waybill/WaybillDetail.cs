/*
 * Holds the detail of one waybill: terms, quote number, MAWB, handled and invoiced state, sender
 * and receiver addresses, and its shipment lines and documents. Each CustomerShipmentLine
 * describes one line of goods, and each CustomerShipmentDocuments links a file name to an id.
 */
using Lorredex.Consumer.Mobile.Model.SendReceive;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Order.Waybill
{
    public class WaybillDetail
    {
        public string IncoTerms { get; set; }
        public string DeliveryTerms { get; set; }
        public string QuoteNo { get; set; }
        public string MAWB { get; set; }
        public bool? IsHandled { get; set; }
        public bool? IsInvoiced { get; set; }
        public Address Sender { get; set; }
        /// <summary>
        /// These flags sit beside Sender and Receiver and are set on their own; nothing here ties
        /// them to whether those addresses are null.
        /// </summary>
        public bool SenderHasDataYN { get; set; }
        public bool ReceiverHasDataYN { get; set; }
        public Address Receiver { get; set; }
        public List<CustomerShipmentLine> ShipmentLines { get; set; }
        public List<CustomerShipmentDocuments> ShipmentDocuments { get; set; }
    }

    public class CustomerShipmentLine
    {
        public int LineNo { get; set; }
        public string FreeText { get; set; }
        public string ItemType { get; set; }
        /// <summary>
        /// Quantity is a short, so it holds at most 32767.
        /// </summary>
        public short Quantity { get; set; }
        public string PackageType { get; set; }
        public decimal? Volume { get; set; }
        public decimal? Weight { get; set; }
    }

    public class CustomerShipmentDocuments
    {
        public int LinkId { get; set; }
        public string FileName { get; set; }
    }
}
