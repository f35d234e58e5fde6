/*
 * Kinds of notification, numbered from 1, so zero matches no member.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum.Notifications
{
    public enum NotificationType
    {
        TrackTrace = 1,
        Customs,
        ViewOrder,
        Generic
    }
}
