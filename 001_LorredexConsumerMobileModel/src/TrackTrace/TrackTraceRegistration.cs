/*
 * A tracking code with its destination postcode, an event category as id and name, and an event
 * type id.
 */
namespace Lorredex.Consumer.Mobile.Model.TrackTrace
{
    /// <summary>
    /// Track&amp;Trace Registration Model
    /// </summary>
    public class TrackTraceRegistration
    {
        public string TrackTraceCode { get; set; }
        public string ToPostcode { get; set; }
        public byte EventCategoryTypeId { get; set; }
        public string EventCategoryTypeName { get; set; }
        public int EventTypeId { get; set; }
    }
}
