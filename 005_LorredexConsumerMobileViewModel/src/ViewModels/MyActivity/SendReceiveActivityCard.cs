/*
 * Builds a display card for a send-and-receive order record. The constructor parses the JSON
 * content and decides whether payment is still due. It derives an order type and icon from the
 * first two characters of the order reference and uses that type to pick the translated headline
 * keys. The button opens the order details screen with the outstanding amount, and the payment
 * flag sets the card type that list filtering checks.
 */
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders;
using Newtonsoft.Json;
using System;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    public class SendReceiveActivityCard : MyActivityCardViewModel
    {
        SendReceiveActivity activity;

        public SendReceiveActivityCard(MyActivityCard card)
        {
            this.card = card;
            activity = JsonConvert.DeserializeObject<SendReceiveActivity>(card.ContentJson);

            // Payment is due only when IsPaidButUpdateFailed is null and some amount is
            // outstanding; any non-null value of that field marks the card as paid.
            IsPayment = activity.IsPaidButUpdateFailed == null && activity.AmountOutstanding > 0;

            var order_type = "send_receive";

            if (!string.IsNullOrEmpty(activity.OrderReference))
            {
                // The prefix picks the order type: a reference starting "06" gives the key
                // my_activity.my_activity.seafreight_unpaid when unpaid. Unknown prefixes keep
                // send_receive and leave IconPath unset. A non-empty reference shorter than two
                // characters makes Substring throw.
                var first_race_type = activity.OrderReference.Substring(0, 2);

                switch (first_race_type)
                {
                    case "01":
                        order_type = "domestic_transport";
                        IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.domestic_transport_order_60.svg";
                        break;
                    case "06":
                        order_type = "seafreight";
                        IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.sea_freight_order_60.svg";
                        break;
                    case "05":
                        order_type = "airfreight";
                        IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.air_freight_order_60.svg";
                        break;
                    case "04":
                    case "10":
                        order_type = "postage";
                        IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.postage_order_60.svg";
                        break;


                    default:
                        break;
                }
            }

            if (IsPayment)
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity." + order_type + "_unpaid");
            else
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity." + order_type + "_paid");

            // Line2 reads as the translated "to" label, a colon, a space and the recipient name.
            Line2 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.send_receive_to") + ": " + activity.RecipientName;
            Reference = activity.OrderReference;
            Timestamp = activity.RequestDate;
            ButtonCommand = new Command(cardAction);
        }

        private async void cardAction()
        {
            var screen = new OrderDetailsViewModel(activity.RequestDate, 6, activity.OrderReference, true, !IsPayment, activity.AmountOutstanding);
            await MainViewModel.Navigation.NavigateTo(screen);
        }
        public override MyActivityCardType CardType => IsPayment ? MyActivityCardType.Order | MyActivityCardType.Payment : MyActivityCardType.Order;
    }
}
