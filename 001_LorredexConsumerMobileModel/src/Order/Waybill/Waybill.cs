/*
 * Describes one waybill in a list: shipment type, manifest and waybill numbers, shipment date,
 * tracking number, name and service. ServiceType is a string here, not the ServiceType enum used
 * by other classes.
 */
using Lorredex.Consumer.Mobile.Model.Enum.Waybill;
using System;

namespace Lorredex.Consumer.Mobile.Model.Order.Waybill
{
    public class Waybill
    {
        public string ShipmentType { get; set; }
        public string ManifestNo { get; set; }
        public int WaybillNo { get; set; }
        public DateTime? ShipmentDate { get; set; }
        public string TrackingNo { get; set; }
        public string Name { get; set; }
        public string ServiceType { get; set; }
        public bool? IsImportExport { get; set; }
        public ImportExportServiceTypeCombineEnum? ImportExportServiceTypeCombine { get; set; }
    }
}
