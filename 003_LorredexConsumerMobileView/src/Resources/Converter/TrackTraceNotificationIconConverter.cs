namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Icon of a track and trace notification, from its event type id: the same icon a tracked
    /// parcel's event shows.
    /// </summary>
    public class TrackTraceNotificationIconConverter : TrackTraceIconConverter
    {
    }
}
