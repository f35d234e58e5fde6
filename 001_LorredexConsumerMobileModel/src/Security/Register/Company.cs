namespace Lorredex.Consumer.Mobile.Model.Security.Register
{
    /// <summary>
    /// A company: an existing one is named by its account number alone, a new one by its details.
    /// </summary>
    public class Company
    {
        public bool IsExisting { get; set; }
        public string AccountNumber { get; set; }
        public string CompanyName { get; set; }
        public string PhoneCountryCode { get; set; }
        public string PhoneNo { get; set; }
        public string Postcode { get; set; }
        public string VTAL { get; set; }
        public string Email { get; set; }
    }
}
