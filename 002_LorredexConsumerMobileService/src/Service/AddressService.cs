/*
 * Fetches postcode and city pairs from the address-book Postcodes endpoint through RestServices,
 * passing no request body or auth token.
 */
using Lorredex.Consumer.Mobile.Model.Addresses;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// Holds no state, so every call makes a new request.
    /// </summary>
    public static class AddressService
    {
        // Returns a list of postcodes and cities
        public static async Task<System.Collections.Generic.IEnumerable<PostcodeCity>> GetPostcodes()
            => await RestServices.GetServiceData<System.Collections.Generic.IEnumerable<PostcodeCity>>($"{RestServices.ApiUrl}/api/AddressBook/Postcodes");
    }
}
