/*
 * Turns one activity-feed record into a display card for a postage purchase. The constructor
 * parses the record's JSON content, marks the card as a payment when the purchase is not known to
 * be paid, picks the matching translated headline and wires the button to open the order details
 * screen. The payment flag set here also decides the card type that list filtering checks.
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
    public class BuyPostageActivityCard : MyActivityCardViewModel
    {
        BuyPostageActivity activity;

        public BuyPostageActivityCard(MyActivityCard card)
        {
            this.card = card;
            activity = JsonConvert.DeserializeObject<BuyPostageActivity>(card.ContentJson);

            // A null IsPaid counts as unpaid, so such a card shows as still awaiting payment.
            IsPayment = !(activity.IsPaid ?? false);

            if (IsPayment)
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.buy_postage_unpaid");
            else
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.buy_postage_paid");

            Reference = activity.StampsOrderReference;
            Timestamp = activity.CreatedDateTime;
            ButtonCommand = new Command(cardAction);
            IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.postage_order_60.svg";
        }

        private async void cardAction()
        {
            var screen = new OrderDetailsViewModel(activity.CreatedDateTime, 5, activity.StampsOrderReference, true, !IsPayment, activity.TotalPrice);
            await MainViewModel.Navigation.NavigateTo(screen);
        }
        /// <summary>
        /// Unpaid cards carry both the Order and Payment flags, so they match either filter.
        /// </summary>
        public override MyActivityCardType CardType => IsPayment ? MyActivityCardType.Order | MyActivityCardType.Payment : MyActivityCardType.Order;
    }
}
