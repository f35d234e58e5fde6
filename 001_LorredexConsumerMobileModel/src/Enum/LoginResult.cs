/*
 * Outcome of a login attempt; Success is zero, so a default value reads as success.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum
{
    public enum LoginResult
    {
        Success = 0,
        NotVerified,
        NotApproved,
        Failed
    }
}
