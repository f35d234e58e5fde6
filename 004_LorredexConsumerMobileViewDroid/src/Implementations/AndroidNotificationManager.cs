/*
 * Local and push notification handling. AndroidNotificationManager creates the channel, shows
 * notifications at once or schedules them with AlarmManager, raises NotificationReceived, and
 * tracks the Firebase topics the device is subscribed to. A scheduled notification reaches
 * AlarmHandler as a broadcast. AlarmHandler reads the title and message extras and shows it
 * through the shared Instance, creating one if none exists.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.App;
using Firebase.Messaging;
using Lorredex.Consumer.Mobile.View.Model;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using NotificationCompat = AndroidX.Core.App.NotificationCompat;

[assembly: Xamarin.Forms.Dependency(typeof(Lorredex.Consumer.Mobile.View.Droid.Implementations.AndroidNotificationManager))]

namespace Lorredex.Consumer.Mobile.View.Droid.Implementations
{
    public class AndroidNotificationManager : INotificationManager
    {
        const string channelId = "default";
        const string channelName = "Default";
        const string channelDescription = "The default channel for notifications.";

        public const string TitleKey = "title";
        public const string MessageKey = "message";

        bool channelInitialized = false;
        int messageId = 0;
        int pendingIntentId = 0;

        NotificationManager manager;

        public event EventHandler NotificationReceived;
        public static AndroidNotificationManager Instance { get; private set; }
        private List<string> subscribedTopics = new List<string>();

        public AndroidNotificationManager()
        {
            Initialize();
        }

        /// <summary>
        /// Only the first call on any instance creates the channel and claims Instance. Later
        /// instances skip both, leaving their manager field unset until SendNotification creates
        /// the channel.
        /// </summary>
        public void Initialize()
        {
            if (Instance == null)
            {
                CreateNotificationChannel();
                Instance = this;
            }
        }

        public void SendNotification(string title, string message, DateTime? notifyTime = null)
        {
            if (!channelInitialized)
            {
                CreateNotificationChannel();
            }

            // A given time schedules a broadcast to AlarmHandler carrying the title and message as
            // extras; without one, the notification is shown immediately.
            if (notifyTime != null)
            {
                Intent intent = new Intent(Android.App.Application.Context, typeof(AlarmHandler));
                intent.PutExtra(TitleKey, title);
                intent.PutExtra(MessageKey, message);

                // An increasing request code keeps each scheduled alarm distinct; with a reused
                // code, CancelCurrent would cancel the earlier pending intent and its alarm.
                PendingIntent pendingIntent = PendingIntent.GetBroadcast(Android.App.Application.Context, pendingIntentId++, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);
                var triggerTime = GetNotifyTime(notifyTime.Value);
                var alarmManager = Android.App.Application.Context.GetSystemService(Context.AlarmService) as AlarmManager;
                // RtcWakeup takes wall-clock milliseconds since the Unix epoch and wakes the
                // device to deliver the broadcast.
                alarmManager.Set(AlarmType.RtcWakeup, triggerTime, pendingIntent);
            }
            else
            {
                Show(title, message);
            }
        }

        public void ReceiveNotification(string title, string message)
        {
            var args = new NotificationEventArgs()
            {
                Title = title,
                Message = message,
            };

            // Raised with a null sender; subscribers read the title and message from the event
            // args.
            NotificationReceived?.Invoke(null, args);
        }

        /// <summary>
        /// The data, when given, is put on the tap intent as extras, so a pushed message's payload
        /// reaches MainActivity when the notification is tapped.
        /// </summary>
        public void Show(string title, string message, IDictionary<string, string> data = null)
        {
            Intent intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
            intent.PutExtra(TitleKey, title);
            intent.PutExtra(MessageKey, message);
            foreach (var item in data ?? new Dictionary<string, string>())
            {
                intent.PutExtra(item.Key, item.Value);
            }

            // A distinct request code per notification stops UpdateCurrent from overwriting the
            // extras of an earlier notification's intent.
            PendingIntent pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, pendingIntentId++, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            NotificationCompat.Builder builder = new NotificationCompat.Builder(Android.App.Application.Context, channelId)
                .SetContentIntent(pendingIntent)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetDefaults((int)NotificationDefaults.Sound | (int)NotificationDefaults.Vibrate);

            Notification notification = builder.Build();

            // Incrementing the id makes each notification a new entry instead of replacing the
            // previous one.
            manager.Notify(messageId++, notification);
        }

        void CreateNotificationChannel()
        {
            manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);

            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                //Notification channels are new in API 26 (and not a part of the support library). There is no need to create a notification channel on older versions of Android.
                return;
            }

            NotificationChannel channel = new NotificationChannel(channelId, "FCM Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            manager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Converts to Unix milliseconds: the seconds from DateTime.MinValue to the epoch are
        /// subtracted, then ticks are divided into milliseconds. Example: one second past the epoch
        /// in UTC gives 1000. A value of unspecified kind is treated as local time by
        /// ConvertTimeToUtc.
        /// </summary>
        private long GetNotifyTime(DateTime notifyTime)
        {
            DateTime utcTime = TimeZoneInfo.ConvertTimeToUtc(notifyTime);
            double epochDiff = (new DateTime(1970, 1, 1) - DateTime.MinValue).TotalSeconds;
            long utcAlarmTime = utcTime.AddSeconds(-epochDiff).Ticks / TimeSpan.TicksPerMillisecond;
            return utcAlarmTime; // milliseconds
        }

        /// <summary>
        /// Makes the subscriptions match topicNames. Tracked topics missing from it are
        /// unsubscribed, tracked topics in it are kept and removed from the caller's list, and the
        /// rest are subscribed. Example: with a and b tracked and b and c requested, a is
        /// unsubscribed, b kept and c subscribed, leaving b and c tracked and only c in the
        /// caller's list.
        /// </summary>
        public void SubscribeToTopics(List<string> topicNames)
        {
            var keptTopics = new List<string>();
            if (subscribedTopics.Count > 0)
            {
                foreach (var subscribedTopic in subscribedTopics)
                {
                    if (topicNames.Contains(subscribedTopic))
                    {
                        topicNames.Remove(subscribedTopic);
                        keptTopics.Add(subscribedTopic);
                    }
                    else
                    {
                        FirebaseMessaging.Instance.UnsubscribeFromTopic(subscribedTopic);
                    }
                }
            }
            // Topics still wanted stay tracked, so a later call can unsubscribe them.
            subscribedTopics = keptTopics;

            foreach (var topic in topicNames)
            {
                FirebaseMessaging.Instance.SubscribeToTopic(topic);
                subscribedTopics.Add(topic);
            }
        }
    }


    [BroadcastReceiver(Enabled = true, Label = "Local Notifications Broadcast Receiver")]
    public class AlarmHandler : BroadcastReceiver
    {
        /// <summary>
        /// The process may have been restarted since the alarm was set, so Instance can be null; a
        /// new manager then becomes Instance and creates the channel before showing.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent?.Extras != null)
            {
                string title = intent.GetStringExtra(AndroidNotificationManager.TitleKey);
                string message = intent.GetStringExtra(AndroidNotificationManager.MessageKey);

                var manager = AndroidNotificationManager.Instance ?? new AndroidNotificationManager();
                manager.Show(title, message);
            }
        }
    }
}
