/*
 * Builds a My Activity card for a parcel tracking event. The constructor parses the card's JSON
 * into a tracking activity. Two switch helpers then turn its event type into a translated status
 * line and an icon path. The tracking number serves both as the visible reference and as the
 * argument for the tracking result screen that the button opens. These cards are never payments
 * and always report the Order type.
 */
using System;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Lorredex.Consumer.Mobile.Model.Enum.TrackTrace;
using TrackTraceService = Lorredex.Consumer.Mobile.Service.Service.TrackTraceService;
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    public class TrackTraceActivityCard : MyActivityCardViewModel
    {
        TrackTraceActivity activity;

        public TrackTraceActivityCard(MyActivityCard card)
        {
            this.card = card;
            // This must be assigned before the lines below, because getEventText, getEventIcon and
            // the button command all read this field.
            activity = JsonConvert.DeserializeObject<TrackTraceActivity>(card.ContentJson);

            Line1 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_notification");
            // For example, an InTransit event joins the track_trace_status translation, ": " and
            // the track_trace_in_transit translation.
            Line2 = MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_status") + ": " + getEventText();
            Reference = activity.TrackTraceNo;
            // Uses the event time from the tracking activity rather than a creation time.
            Timestamp = activity.EventDateTime;
            IconPath = getEventIcon();
            ButtonCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(new TrackTraceResultViewModel(activity.TrackTraceNo));
            });
            // Stays false, so this card is never treated as a payment.
            IsPayment = false;
        }

        /// <summary>
        /// Maps an event type to its translated status text. Warning is shown with the
        /// warning text.
        /// </summary>
        private string getEventText()
        {
            // Values without a case, such as an undefined number in the JSON, fall through to the
            // unknown text.
            switch (activity.EventType)
            {
                case TrackTraceEventType.Registered:
                    return MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_registered");
                case TrackTraceEventType.ReadyToProcess:
                    return MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_ready_to_process");
                case TrackTraceEventType.InHouseAction:
                    return MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_in_house_action");
                case TrackTraceEventType.InTransit:
                    return MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_in_transit");
                case TrackTraceEventType.Completed:
                    return MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_completed");
                case TrackTraceEventType.Ordered:
                    return MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_ordered");
                case TrackTraceEventType.Warning:
                    return MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_warning");
                default:
                    return MainViewModel.TranslationManager.GetTranslation("my_activity.my_activity.track_trace_unknown");

            }
        }

        /// <summary>
        /// Ordered, Warning and any unknown type return null, which leaves the card without
        /// an icon.
        /// </summary>
        private string getEventIcon()
        {
            // Registered, ReadyToProcess, InHouseAction, InTransit and Completed each map to one
            // embedded SVG resource path.
            switch (activity.EventType)
            {
                case TrackTraceEventType.Registered:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_01_confirmed_60.svg";
                case TrackTraceEventType.ReadyToProcess:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_03_received_60.svg";
                case TrackTraceEventType.InHouseAction:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_07_delay_60.svg";
                case TrackTraceEventType.InTransit:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_08_out_for_delivery_60.svg";
                case TrackTraceEventType.Completed:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_11_delivered_60.svg";
                case TrackTraceEventType.Ordered:
                case TrackTraceEventType.Warning:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every tracking card reports Order, whatever its event type.
        /// </summary>
        public override MyActivityCardType CardType => MyActivityCardType.Order;
    }
}
