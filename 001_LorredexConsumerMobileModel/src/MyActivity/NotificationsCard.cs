/*
 * Describes one notification card: title, status text, postcode text, a reference and when it
 * happened; HasStatus is a string, not a bool.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class NotificationsCard
    {
        public string Title { get; set; }
        public string HasStatus { get; set; }
        public string PostcodeText { get; set; }
        public string Reference { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
