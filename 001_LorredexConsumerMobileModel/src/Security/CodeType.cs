namespace Lorredex.Consumer.Mobile.Model.Security
{
    public enum CodeType
    {
        /// <summary>
        /// Starts at 1, so zero is not a named code type.
        /// </summary>
        EmailPasswordReset = 1,
        SMSPasswordReset,
        EmailVerify, // for business users
        SMSVerify // for personal users
    }
}
