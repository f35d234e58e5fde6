/*
 * Reasons a customs notification is raised; Other is zero and so the default.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum.Customs
{
    public enum CustomsNotificationReason
    {
        Other = 0,
        PaymentRequired,
        DocumentRequired
    }
}
