namespace Lorredex.Consumer.Mobile.Model.Security.Register
{
    /// <summary>
    /// Read shape of a company user, without password.
    /// </summary>
    public class CompanyUser : BaseUser
    {
        /// <summary>
        /// Company user job title.
        /// </summary>
		public string JobTitle { get; set; }

        /// <summary>
        /// Whether the company user has been approved.
        /// </summary>
        public bool IsLorredexApproved { get; set; }
    }

    /// <summary>
    /// Same extra fields as CompanyUser, but based on BaseRegisterUser so registration carries the
    /// password.
    /// </summary>
    public class RegisterCompanyUser : BaseRegisterUser
    {
        /// <summary>
        /// Company user job title.
        /// </summary>
		public string JobTitle { get; set; }

        /// <summary>
        /// Whether the company user has been approved.
        /// </summary>
        public bool IsLorredexApproved { get; set; }
    }
}
