/*
 * Holds the logged-in user's profile as plain settable properties with no logic of their own; the
 * SendReceive import is there only for the Country type.
 */
using Lorredex.Consumer.Mobile.Model.SendReceive;

namespace Lorredex.Consumer.Mobile.Model.Security
{
    /// <summary>
    /// The logged-in user's contact details and address.
    /// </summary>
    public class User
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileCountryCode { get; set; }
        public string MobileNo { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Postcode { get; set; }
        public string TownCity { get; set; }
        /// <summary>
        /// Unlike the string country codes on the address and registration types, the country here
        /// is an object of the SendReceive Country type.
        /// </summary>
        public Country Country { get; set; }
    }
}
