/*
 * Builds a My Activity card for a customs event. The constructor parses the card's JSON content
 * into a customs activity and picks the first translated headline that fits its payment and
 * document state. It then fills the sender line, reference, timestamp and icon. The button opens
 * the customs view for the activity's CCS id, and the card type adds Payment when a payment is
 * due.
 */
using System;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Customs;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Service.Service;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    public class CustomsActivityCard : MyActivityCardViewModel
    {
        CustomsActivity activity;

        public CustomsActivityCard(MyActivityCard card)
        {
            this.card = card;
            // Deserialized once and kept, because the button command reads the CCS id from this
            // object when tapped.
            activity = JsonConvert.DeserializeObject<CustomsActivity>(card.ContentJson);

            // A payment is due only when the paid flag is unset (null) and the amount is positive.
            // For example, null with 12.50 gives a payment card, while null with 0 falls through
            // to the document check.
            IsPayment = activity.IsPaidButUpdateFailed == null && activity.CustomsAmount > 0;
            // The branches are tested in order, so a due payment hides a missing document. After
            // that, a paid flag of false gives the paid text, true gives the update-failed text,
            // and null with no amount or missing document gives the generic update text.
            if (IsPayment)
            {
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.customs_payment_required");
            }
            else if (activity.IsDocumentMissing == true)
            {
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.customs_document_required");
            }
            else if (activity.IsPaidButUpdateFailed == false)
            {
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.customs_paid");
            }
            else if (activity.IsPaidButUpdateFailed == true)
            {
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.customs_paid_update_failed");
            }
            else
            {
                Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.customs_update");
            }

            Line2 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.customs_sender") + ": " + activity.SenderName;
            Reference = activity.WisePONumber;
            Timestamp = activity.CreateDateTime;
            IconPath = "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.customs_invoice_60.svg";
            ButtonCommand = new Command(cardAction);
        }

        private async void cardAction()
        {
            await MainViewModel.Navigation.NavigateTo(new ViewCCSViewModel(activity.CCSId, false));
        }

        /// <summary>
        /// Bitwise OR sets both the Payment and Customs bits on payment cards; other customs cards
        /// carry Customs alone.
        /// </summary>
        public override MyActivityCardType CardType => IsPayment ? MyActivityCardType.Payment | MyActivityCardType.Customs : MyActivityCardType.Customs;
    }
}
