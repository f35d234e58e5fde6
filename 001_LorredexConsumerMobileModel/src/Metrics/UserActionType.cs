/*
 * User interaction kinds for metrics, numbered by position from Focus = 0 to Cancel = 5.
 */
namespace Lorredex.Consumer.Mobile.Model.Metrics
{
    public enum UserActionType
    {
        Focus = 0, ValueChange, Click, Clear, Dialog, Cancel
    }
}
