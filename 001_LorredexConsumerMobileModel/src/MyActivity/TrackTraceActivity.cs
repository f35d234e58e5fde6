/*
 * Records one tracking event: the tracking number, the type of event and when it happened.
 */
using Lorredex.Consumer.Mobile.Model.Enum.TrackTrace;
using System;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class TrackTraceActivity
    {
        public string TrackTraceNo { get; set; }
        public TrackTraceEventType EventType { get; set; }
        public DateTime EventDateTime { get; set; }
    }
}
