/*
 * Base for the cards shown in My Activity. It holds the display fields each card fills in: three
 * text lines, icon, reference, timestamp, button command and a payment flag. Each field raises a
 * change notification only when its value actually changes. Subclasses set the protected card
 * field and fill these fields in their constructors. The static GetCard factory picks the subclass
 * from the card's service type.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    public abstract class MyActivityCardViewModel : BaseViewModel
    {
        /// <summary>
        /// Each subclass supplies its own type, and a type may combine flags, as customs payment
        /// cards do.
        /// </summary>
        public abstract MyActivityCardType CardType { get; }
        /// <summary>
        /// The raw card record, assigned by each subclass constructor before it parses ContentJson.
        /// </summary>
        protected MyActivityCard card;

        string line1;
        /// <summary>
        /// Line1 to Line3 and Timestamp have protected setters, so only card subclasses set them;
        /// the icon, reference, button command and payment flag can also be set from outside.
        /// </summary>
        public string Line1
        {
            get => line1;
            protected set
            {
                // The comparison is ordinal, so a value differing only in case still counts as a
                // change and raises the notification.
                if (string.Equals(line1, value, StringComparison.Ordinal)) return;

                line1 = value;
                OnPropertyChanged(nameof(Line1));
            }
        }

        string line2;
        public string Line2
        {
            get => line2;
            protected set
            {
                if (string.Equals(line2, value, StringComparison.Ordinal)) return;

                line2 = value;
                OnPropertyChanged(nameof(Line2));
            }
        }

        string line3;
        public string Line3
        {
            get => line3;
            protected set
            {
                if (string.Equals(line3, value, StringComparison.Ordinal)) return;

                line3 = value;
                OnPropertyChanged(nameof(Line3));
            }
        }

        string iconPath;
        public string IconPath
        {
            get => iconPath;
            set
            {
                if (string.Equals(iconPath, value, StringComparison.Ordinal)) return;

                iconPath = value;
                OnPropertyChanged(nameof(IconPath));
            }
        }

        string reference;
        public string Reference
        {
            get => reference;
            set
            {
                if (string.Equals(reference, value, StringComparison.Ordinal)) return;

                reference = value;
                OnPropertyChanged(nameof(Reference));
            }
        }

        DateTime? timestamp;
        public DateTime? Timestamp
        {
            get => timestamp;
            protected set
            {
                // Nullable equality treats null as equal to null, so clearing an already empty
                // timestamp raises nothing.
                if (timestamp == value) return;

                timestamp = value;
                OnPropertyChanged(nameof(Timestamp));
            }
        }

        Command buttonCommand;
        public Command ButtonCommand
        {
            get => buttonCommand;
            set
            {
                if (Equals(buttonCommand, value)) return;

                buttonCommand = value;
                OnPropertyChanged(nameof(ButtonCommand));
            }
        }

        bool isPayment;
        public bool IsPayment
        {
            get => isPayment;
            set
            {
                if (isPayment == value) return;

                isPayment = value;
                OnPropertyChanged(nameof(IsPayment));
            }
        }

        /// <summary>
        /// Returns null for any service type without a case, so callers must skip null results. The
        /// customs and tracking constructors deserialize ContentJson immediately, so malformed JSON
        /// throws from this call.
        /// </summary>
        public static MyActivityCardViewModel GetCard(MyActivityCard card)
        {
            switch (card.Service)
            {
                case ServiceType.TrackTrace: return new TrackTraceActivityCard(card);
                case ServiceType.Customs: return new CustomsActivityCard(card);
                case ServiceType.Waybill: return new WaybillActivityCard(card);
                case ServiceType.BuyPostage: return new BuyPostageActivityCard(card);
                case ServiceType.SendAndReceive: return new SendReceiveActivityCard(card);
                default: return null;
            }
        }
    }
}
