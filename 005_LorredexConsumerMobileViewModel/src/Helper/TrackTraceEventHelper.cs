/*
 * Turns a numeric event id into a TrackTraceEventType, and a TrackTraceEventType into a dotted key
 * string, so a title key takes two calls. GetTrackTraceEventType matches fixed sets of ids in a
 * switch expression. Any id not listed, such as 0, 36 or a negative number, becomes Unknown
 * instead of throwing. For example, 3 becomes Delivered, and 27 becomes ReadyToCollect.
 */
using Lorredex.Consumer.Mobile.Model.TrackTrace;

namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    /// <summary>
    /// A helper class to convert the ResourceAction in to TrackTraceEventType 
    /// </summary>
    public static class TrackTraceEventHelper
    {
        /// <summary>
        /// Method to translate resource action integer to track trace event type.
        /// </summary>
        /// <param name="eventTypeId">resource action id from the track trace api</param>
        /// <returns></returns>
        public static TrackTraceEventType GetTrackTraceEventType(int eventTypeId) => eventTypeId switch
        {
            3 or 4 or 5 => TrackTraceEventType.Delivered,
            6 or 7 or 14 or 34 or 35 => TrackTraceEventType.AttemptedDelivery,
            8 or 10 or 85 => TrackTraceEventType.ReturnToSender,
            38 or 39 or 40 or 41 or 43 or 44 or 45 or 46 or 47 or 48 or 49 or 50 or 52 or 53 or 54 or 55 or 56 or 57 or 58 or 59 or 60 or 61 or 62 or 64 or 65 or 66 or 67 or 68 or 69 or 70 or 71 or 72 or 75 or 76 or 77 or 78 or 84 or 86 or 87 or 88 or 89 or 90 or 91 or 94 or 97 or 113 or 117 => TrackTraceEventType.InTransitLocationUpdate,
            12 or 13 or 15 or 22 or 23 or 24 or 63 or 73 or 108 or 114 => TrackTraceEventType.DelayedNoActionRequired,
            9 or 11 or 16 or 17 or 18 or 20 or 21 or 25 or 26 or 28 or 29 or 32 or 33 or 51 or 98 or 99 or 104 or 105 or 107 or 112 or 118 => TrackTraceEventType.UnableToDeliver,
            19 or 30 or 31 or 42 or 74 or 79 or 80 or 81 or 82 or 83 or 95 or 96 or 100 or 101 or 102 or 103 or 106 or 109 or 110 or 111 or 115 or 116 => TrackTraceEventType.DelayedActionRequired,
            1 or 92 => TrackTraceEventType.Confirmed,
            27 => TrackTraceEventType.ReadyToCollect,
            2 or 93 => TrackTraceEventType.Cancelled,
            37 => TrackTraceEventType.Received,
            _ => TrackTraceEventType.Unknown,
        };

        /// <summary>
        /// AttemptedDelivery and any enum value without its own arm return null, so callers must
        /// handle a missing title. For example, id 6 gives AttemptedDelivery and then null, while
        /// id 27 gives ReadyToCollect and then "track_trace.ready_to_collect". Unknown has its own
        /// key, so an unrecognised id still gets a title.
        /// </summary>
        public static string? GetTrackTraceEventTitle(TrackTraceEventType eventType) => eventType switch
        {
            TrackTraceEventType.Unknown => "track_trace.unknown",
            TrackTraceEventType.Delivered => "track_trace.delivered",
            TrackTraceEventType.AttemptedDelivery => null,
            TrackTraceEventType.ReturnToSender => "track_trace.return_to_sender",
            TrackTraceEventType.InTransitLocationUpdate => "track_trace.in_transit_location_update",
            TrackTraceEventType.DelayedNoActionRequired => "track_trace.delayed",
            TrackTraceEventType.UnableToDeliver => "track_trace.unable_to_deliver",
            TrackTraceEventType.DelayedActionRequired => "track_trace.delayed_action_required",
            TrackTraceEventType.Confirmed => "track_trace.confirmed",
            TrackTraceEventType.ReadyToCollect => "track_trace.ready_to_collect",
            TrackTraceEventType.Cancelled => "track_trace.cancelled",
            TrackTraceEventType.Received => "track_trace.received_by_carrier",
            _ => null,
        };
    }
}
