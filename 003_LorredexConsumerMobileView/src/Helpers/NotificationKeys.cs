/*
 * Collects the string keys used to read fields of a notification payload, so every lookup spells
 * each key the same way. Each value equals its field name after the NOTIFICATION_ prefix; for
 * example, NOTIFICATION_TrackTraceCode holds "TrackTraceCode".
 */
namespace Lorredex.Consumer.Mobile.View.Helpers
{
    /// <summary>
    /// The members are static fields rather than constants. They are read at run time and cannot be
    /// used where a compile-time constant is required, such as a switch case label.
    /// </summary>
    public static class NotificationKeys
    {
        public static string NOTIFICATION_NotificationType = "NotificationType";
        public static string NOTIFICATION_EventTypeId = "EventTypeId";
        public static string NOTIFICATION_EventDescription = "EventDescription";
        public static string NOTIFICATION_TrackTraceCode = "TrackTraceCode";
        public static string NOTIFICATION_Title = "Title";
        public static string NOTIFICATION_CCSId = "CCSId";
        public static string NOTIFICATION_ReasonType = "ReasonType";
        public static string NOTIFICATION_Description= "Description";
        public static string NOTIFICATION_ServiceTypeId = "ServiceTypeId";
        public static string NOTIFICATION_OrderReference = "OrderReference";
        public static string NOTIFICATION_CreatedDate = "CreatedDate";
        public static string NOTIFICATION_IsLiveOrder = "IsLiveOrder";
        public static string NOTIFICATION_ImageUrl = "ImageUrl";
        public static string NOTIFICATION_LayoutType = "LayoutType";
        public static string NOTIFICATION_ScreenId = "ScreenId";
        public static string NOTIFICATION_ScreenParameter = "ScreenParameter";
    }
}
