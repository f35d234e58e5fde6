/*
 * Track-and-trace event kinds held in a signed byte, with negative and positive members and no
 * member at zero.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Enum.TrackTrace
{
    public enum TrackTraceEventType : sbyte
    {
        Custom = -3,

        Registered = -2,
        /// <summary>
        /// Implicitly -1, one past Registered; zero is skipped because InHouseAction starts again
        /// at 1.
        /// </summary>
        ReadyToProcess, // = -1,

        InHouseAction = 1,
        InTransit,      // = 2,
        Completed,      // = 3,
        Ordered,        // = 4,

        Warning = 5
    }
}
