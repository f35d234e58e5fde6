using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

using Android.App;
using Android.Gms.Extensions;
using Firebase;
using Firebase.Messaging;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Enum.Customs;
using Lorredex.Consumer.Mobile.Model.Enum.Notifications;
using Lorredex.Consumer.Mobile.View.Droid.Implementations;
using Lorredex.Consumer.Mobile.View.Helpers;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Xamarin.Essentials;

namespace Lorredex.Consumer.Mobile.View.Droid.Notifications
{
    /// <summary>
    /// Receives Firebase Cloud Messaging tokens and messages, and turns a tapped notification's
    /// payload (the keys of NotificationKeys) into the matching MainViewModel screen.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FCMListenerService : FirebaseMessagingService
    {
        /// <summary>
        /// Called from MainActivity.OnCreate before the app is loaded. The token arrives after
        /// OnCreate has finished, so MainViewModel is set up by the time it is handed over.
        /// </summary>
        public static async void ConfigureFirebase()
        {
            FirebaseApp.InitializeApp(Application.Context);
            try
            {
                var token = await FirebaseMessaging.Instance.GetToken();
                MainViewModel.HandleTokenRefresh(token.ToString());
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "FCMListenerService.ConfigureFirebase");
            }
        }

        /// <summary>
        /// The payload values are strings: enum members and ids as numbers, CreatedDate as an
        /// invariant date, IsLiveOrder as true or false. A malformed payload throws here, before
        /// any navigation starts.
        /// </summary>
        public static Task RespondToNotificationTap(Dictionary<string, string> notification)
        {
            switch ((NotificationType)int.Parse(notification[NotificationKeys.NOTIFICATION_NotificationType]))
            {
                case NotificationType.TrackTrace:
                    return MainViewModel.OpenTrackTraceNotification(notification[NotificationKeys.NOTIFICATION_TrackTraceCode]);
                case NotificationType.Customs:
                    return MainViewModel.OpenCustomsNotification(
                        int.Parse(notification[NotificationKeys.NOTIFICATION_CCSId]),
                        (CustomsNotificationReason)int.Parse(notification[NotificationKeys.NOTIFICATION_ReasonType]));
                case NotificationType.ViewOrder:
                    return MainViewModel.OpenOrderNotification(
                        (ServiceType)int.Parse(notification[NotificationKeys.NOTIFICATION_ServiceTypeId]),
                        notification[NotificationKeys.NOTIFICATION_OrderReference],
                        DateTime.Parse(notification[NotificationKeys.NOTIFICATION_CreatedDate], CultureInfo.InvariantCulture),
                        bool.Parse(notification[NotificationKeys.NOTIFICATION_IsLiveOrder]));
                case NotificationType.Generic:
                    return MainViewModel.OpenGenericNotification(
                        int.Parse(notification[NotificationKeys.NOTIFICATION_ScreenId]),
                        notification.TryGetValue(NotificationKeys.NOTIFICATION_ScreenParameter, out var screenParameter) ? screenParameter : null);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// A token that changes while the app is not running is picked up by ConfigureFirebase on
        /// the next start, when MainViewModel exists to store it.
        /// </summary>
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            if (MainViewModel.Instance != null)
            {
                MainViewModel.HandleTokenRefresh(token);
            }
        }

        /// <summary>
        /// Called for every message while the app is in the foreground (and for data-only messages
        /// in the background). The message is shown as a local notification whose tap carries the
        /// payload back to MainActivity.
        /// </summary>
        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);

            message.Data.TryGetValue(NotificationKeys.NOTIFICATION_Title, out var title);
            message.Data.TryGetValue(NotificationKeys.NOTIFICATION_Description, out var body);

            var manager = AndroidNotificationManager.Instance ?? new AndroidNotificationManager();
            manager.Show(message.GetNotification()?.Title ?? title, message.GetNotification()?.Body ?? body, message.Data);

            // The unread count rises by one: stored where MainViewModel reads it at start, and shown
            // in the header at once when the app is loaded.
            int.TryParse(SecureStorage.GetAsync("unreadNotifications").Result, out var unread);
            if (MainViewModel.Instance != null)
                MainThread.BeginInvokeOnMainThread(() => MainViewModel.Instance.ResetNotificationCount(unread + 1));
            else
                SecureStorage.SetAsync("unreadNotifications", (unread + 1).ToString()).Wait();
        }
    }
}
