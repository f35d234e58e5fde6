namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// An address of the user's address book, also used as a waybill's sender and receiver.
    /// </summary>
    public class Address
    {
        public int? AddressId { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string TownCity { get; set; }
        public string Postcode { get; set; }
        public string CountryCode { get; set; }
        public string ContactNumber { get; set; }
        public string ContactNumberCountryCode { get; set; }
        public string SpecialInstructions { get; set; }
        public bool IsFavourite { get; set; }
    }
}
