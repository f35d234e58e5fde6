/*
 * Wraps notifications: there are calls to initialize, send (optionally at a given time), receive
 * and subscribe to topics, and the NotificationReceived event lets listeners react.
 */
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.ViewModel.Interface
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;

        void Initialize();
        void SendNotification(string title, string message, DateTime? notifyTime = null);
        void ReceiveNotification(string title, string message);

        void SubscribeToTopics(List<string> topicNames);
    }
}
