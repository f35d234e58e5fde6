/*
 * Lists the kinds of tracking event an item can report, with Unknown as the zero default for an
 * unset value.
 */
namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    public enum TrackTraceEventType
    {
        Unknown = 0,
        Delivered = 1,
        AttemptedDelivery = 2,
        ReturnToSender = 3,
        InTransitLocationUpdate = 4,
        DelayedNoActionRequired = 5,
        UnableToDeliver = 6,
        DelayedActionRequired = 7,
        Confirmed = 8,
        ReadyToCollect = 9,
        Cancelled = 10,
        Received = 11
    }
}
