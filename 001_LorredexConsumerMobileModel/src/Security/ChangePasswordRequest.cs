namespace Lorredex.Consumer.Mobile.Model.Security
{
    /// <summary>
    /// Carries both passwords so the service can check the current one first.
    /// </summary>
    public class ChangePasswordRequest
    {
        /// <summary>
        /// The new password to set.
        /// </summary>
        public string NewPassword { get; set; }

        /// <summary>
        /// The password as known from the client.
        /// </summary>
        public string CurrentPassword { get; set; }
    }
}
