/*
 * Wraps one inbox notification's JSON for display and opening. The constructor reads the shared
 * fields once, each missing one falling back to 0, false, null or, for IsPaid, true, and takes
 * Reference from a field that depends on the type. ButtonCommand first calls the owner's opened
 * callback and then open, which reads type-specific fields straight from the kept JSON and passes
 * them to the matching MainViewModel opener. IsRead is the only value that changes afterwards, and
 * it raises its change.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Enum.Customs;
using Lorredex.Consumer.Mobile.Model.Enum.Notifications;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Newtonsoft.Json.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    /// <summary>
    /// One notification of the user's inbox. The service sends each as a plain JSON object whose
    /// fields depend on its NotificationType and use the names of a push notification's payload;
    /// a field that is missing reads as empty.
    /// </summary>
    public class NotificationViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept so that open can read the type-specific fields that are not copied into properties.
        /// </summary>
        private readonly JObject notification;

        public NotificationViewModel(JObject notification, Action<NotificationViewModel> opened)
        {
            this.notification = notification;
            NotificationLogId = notification.Value<long?>("NotificationLogId") ?? 0;
            // A missing type is cast from 0 as is; open does nothing for a type without a case.
            NotificationType = (NotificationType)(notification.Value<int?>("NotificationType") ?? 0);
            isRead = notification.Value<bool?>("IsRead") ?? false;
            // Only an order or customs notice can be unpaid; anything without the field has
            // nothing to pay.
            IsPaid = notification.Value<bool?>("IsPaid") ?? true;
            Title = notification.Value<string>("Title");
            ToPostcode = notification.Value<string>("ToPostcode");
            EventTypeId = notification.Value<int?>("EventTypeId") ?? 0;
            // The JSON field is named ReasonType; open casts its value to a customs notification
            // reason.
            ReasonTypeId = notification.Value<int?>("ReasonType") ?? 0;
            ProductType = notification.Value<int?>("ProductType") ?? 0;
            NotificationDateTime = notification.Value<DateTime?>("NotificationDateTime");
            // Reference is the identifying code for the type: the tracking code for tracking, the
            // order reference for orders, and the Reference field for customs and every other
            // type.
            Reference = NotificationType switch
            {
                NotificationType.TrackTrace => notification.Value<string>("TrackTraceCode"),
                NotificationType.Customs => notification.Value<string>("Reference"),
                NotificationType.ViewOrder => notification.Value<string>("OrderReference"),
                _ => notification.Value<string>("Reference"),
            };

            // The opened callback is an Action, so open starts without waiting for it; the read
            // request is made even if opening later fails.
            ButtonCommand = new Command(async () =>
            {
                opened?.Invoke(this);
                await open();
            });
        }

        public long NotificationLogId { get; }

        public NotificationType NotificationType { get; }

        public bool IsTrackTrace => NotificationType == NotificationType.TrackTrace;
        public bool IsCustoms => NotificationType == NotificationType.Customs;
        public bool IsViewOrder => NotificationType == NotificationType.ViewOrder;

        private bool isRead;
        public bool IsRead
        {
            get => isRead;
            set
            {
                if (isRead == value) return;
                isRead = value;
                OnPropertyChanged(nameof(IsRead));
            }
        }

        public bool IsPaid { get; }
        public string Title { get; }
        public string ToPostcode { get; }
        public int EventTypeId { get; }
        public int ReasonTypeId { get; }
        public int ProductType { get; }
        public string Reference { get; }
        public DateTime? NotificationDateTime { get; }

        public Command ButtonCommand { get; }

        /// <summary>
        /// Opens what the notification is about, as tapping the push notification would.
        /// </summary>
        private async System.Threading.Tasks.Task open()
        {
            // Only four types are handled, and any other type makes the tap do nothing. A missing
            // id falls back to 0, a missing CreatedDate to DateTime.MinValue and IsLiveOrder to
            // false.
            switch (NotificationType)
            {
                case NotificationType.TrackTrace:
                    await MainViewModel.OpenTrackTraceNotification(notification.Value<string>("TrackTraceCode"));
                    break;
                case NotificationType.Customs:
                    await MainViewModel.OpenCustomsNotification(notification.Value<int?>("CCSId") ?? 0, (CustomsNotificationReason)ReasonTypeId);
                    break;
                case NotificationType.ViewOrder:
                    await MainViewModel.OpenOrderNotification((ServiceType)(notification.Value<int?>("ServiceTypeId") ?? 0),
                        notification.Value<string>("OrderReference"),
                        notification.Value<DateTime?>("CreatedDate") ?? DateTime.MinValue,
                        notification.Value<bool?>("IsLiveOrder") ?? false);
                    break;
                case NotificationType.Generic:
                    await MainViewModel.OpenGenericNotification(notification.Value<int?>("ScreenId") ?? 0, notification.Value<string>("ScreenParameter"));
                    break;
            }
        }
    }
}
