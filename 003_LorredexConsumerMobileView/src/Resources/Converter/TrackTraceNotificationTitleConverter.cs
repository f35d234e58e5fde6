namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Title of a track and trace notification, from its event type id: the same title a tracked
    /// parcel's event shows.
    /// </summary>
    public class TrackTraceNotificationTitleConverter : TrackTraceTitleConverter
    {
    }
}
