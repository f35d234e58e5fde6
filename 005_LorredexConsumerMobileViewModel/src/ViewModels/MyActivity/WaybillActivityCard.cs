/*
 * Builds a display card for a waybill record. The constructor parses the JSON content and shows
 * the record's subtitle as the reference and the shipment date as the timestamp. It wires the
 * button to open the waybill detail screen by shipment type, manifest number and waybill number. A
 * waybill card is never marked as a payment, and its icon and second line come from the
 * import/export service type.
 */
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.Model.Enum.Waybill;
using Lorredex.Consumer.Mobile.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Waybills;
using Newtonsoft.Json;
using System;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    public class WaybillActivityCard : MyActivityCardViewModel
    {
        WaybillActivity activity;
        public WaybillActivityCard(MyActivityCard card)
        {
            this.card = card;
            activity = JsonConvert.DeserializeObject<WaybillActivity>(card.ContentJson);

            Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.waybill");
            Reference = card.Subtitle;
            Timestamp = activity.ShipmentDate;

            // The lambda reads activity only when the button is tapped, after construction has
            // finished.
            ButtonCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(
                    new WaybillDetailViewModel(activity.ShipmentType, activity.ManifestNo, activity.WaybillNo)
                    );
            });

            IsPayment = false;

            // Without a service type, the constructor sets no icon and no second line.
            if (!activity.ImportExportServiceTypeCombine.HasValue)
                return;

            switch (activity.ImportExportServiceTypeCombine.Value)
            {
                case ImportExportServiceTypeCombineEnum.SeaExport:
                case ImportExportServiceTypeCombineEnum.SeaImport:
                    IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.sea_freight_order_60.svg";
                    Line2 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.waybill_sea");
                    break;
                case ImportExportServiceTypeCombineEnum.AirExport:
                case ImportExportServiceTypeCombineEnum.AirImport:
                    IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.air_freight_order_60.svg";
                    Line2 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.waybill_air");
                    break;
                // Any type other than the four sea and air values falls back to the domestic
                // transport icon and the express label.
                default:
                    IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.domestic_transport_order_60.svg";
                    Line2 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.waybill_express");
                    break;
            }
        }
        /// <summary>
        /// Always Order alone, with no Payment flag.
        /// </summary>
        public override MyActivityCardType CardType => MyActivityCardType.Order;
    }
}
