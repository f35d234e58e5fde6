/*
 * One tracking event: optional parcel sequence number, event category and type ids, description,
 * time and location name.
 */
using Newtonsoft.Json;
using System;

namespace Lorredex.Consumer.Mobile.Model.TrackTrace
{
    public class ItemTrace
    {
        /// <summary>
        /// Null or 0 to 255.
        /// </summary>
        public byte? ParcelSequenceNo { get; set; }

        public byte EventCategoryTypeId { get; set; }

        public int EventTypeId { get; set; }

        public string EventDescription { get; set; }

        public DateTime EventDateTime { get; set; }

        public string LocationName { get; set; }

    }
}
