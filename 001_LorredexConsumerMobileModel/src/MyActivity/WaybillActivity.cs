/*
 * Summarises one waybill for the activity list; ShipmentType, ManifestNo and WaybillNo are the
 * same three fields GetWaybillDetailInput takes, so an entry carries what is needed to ask for its
 * detail.
 */
using Lorredex.Consumer.Mobile.Model.Enum.Waybill;
using System;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class WaybillActivity
    {
        public string ShipmentType { get; set; }
        public string ManifestNo { get; set; }
        public int WaybillNo { get; set; }
        public DateTime? ShipmentDate { get; set; }
        public string TrackingNo { get; set; }
        public ImportExportServiceTypeCombineEnum? ImportExportServiceTypeCombine { get; set; }
    }
}
