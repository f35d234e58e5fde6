namespace Lorredex.Consumer.Mobile.Model.Security
{
    /// <summary>
    /// User is found by email or by mobile with its country code; UserTypeId narrows the search.
    /// </summary>
    public class ForgottenPasswordInput
    {
        /// <summary>
        /// Email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Mobile country code.
        /// </summary>
		public string MobileCountryCode { get; set; }

        /// <summary>
        /// Mobile.
        /// </summary>
		public string Mobile { get; set; }

        /// <summary>
        /// UserTypeId.
        /// </summary>
		public int UserTypeId { get; set; }

        /// <summary>
        /// Language code [fo/da/en/is]
        /// </summary>
        public string LanguageCode { get; set; }
    }
}
