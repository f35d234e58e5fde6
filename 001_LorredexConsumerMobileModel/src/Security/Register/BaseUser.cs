namespace Lorredex.Consumer.Mobile.Model.Security.Register
{
    /// <summary>
    /// Name and contact details shared by private and company users.
    /// </summary>
    public class BaseUser
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileCountryCode { get; set; }
        public string MobileNo { get; set; }
        public bool PreferEmail { get; set; }
        public bool PreferSMS { get; set; }
    }
}
