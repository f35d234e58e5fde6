/*
 * Pairs a postcode string with a city name; both start null.
 */
namespace Lorredex.Consumer.Mobile.Model.Addresses
{
    public class PostcodeCity
    {
        public string Postcode { get; set; }
        public string City { get; set; }
    }
}
