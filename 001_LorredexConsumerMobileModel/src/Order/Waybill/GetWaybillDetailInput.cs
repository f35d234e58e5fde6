/*
 * Identifies one waybill by shipment type, manifest number and waybill number to fetch its detail.
 */
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Order;

namespace Lorredex.Consumer.Mobile.Model.Order.Waybill
{
    public class GetWaybillDetailInput
    {
        public string ShipmentType { get; set; }
        public string ManifestNo { get; set; }
        public int WaybillNo { get; set; }
    }
}
