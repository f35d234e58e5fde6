namespace Lorredex.Consumer.Mobile.Model.Security.Register
{
    /// <summary>
    /// Read shape of a private user with the address, without password.
    /// </summary>
    public class IndividualUser : BaseUser
    {
        public string LanguageCode { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string TownCity { get; set; }
        public string Postcode { get; set; }
        public string CountryCode { get; set; }
    }

    /// <summary>
    /// Same fields as IndividualUser, based on BaseRegisterUser so registration carries the password.
    /// </summary>
    public class RegisterIndividualUser : BaseRegisterUser
    {
        public string LanguageCode { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string TownCity { get; set; }
        public string Postcode { get; set; }
        public string CountryCode { get; set; }
    }
}
