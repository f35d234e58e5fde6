namespace Lorredex.Consumer.Mobile.Model.Security.Register
{
    /// <summary>
    /// Adds password and user type to the base user for sign-up; only types 1 and 4 are listed.
    /// </summary>
    public class BaseRegisterUser : BaseUser
    {
        /// <summary>
        /// Password.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// User type.
        /// Available for register:
        /// 1 - Customer
        /// 4 - Company
        /// </summary>
        public int UserTypeId { get; set; }
    }
}
