using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.Model.MyLorredex.Addresses;
using Lorredex.Consumer.Mobile.Model.MyLorredex.AccountStatement;
using Lorredex.Consumer.Mobile.Model.Order;
using Lorredex.Consumer.Mobile.Model.Order.Waybill;
using Lorredex.Consumer.Mobile.Model.Payment;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Model.SendReceive;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// Calls for the signed-in user's profile, address book, activity, orders, waybills and
    /// customer accounts. GetUser sends only the token; every other method posts a serialized
    /// header container so the server can tell which user and device the request comes from. Writes
    /// that change existing data, such as EditAddress and FavouriteAddress, go through
    /// PutServiceData, while AddAddress goes through GetServiceData and yields the new address id
    /// as int?, which may be null when nothing is returned. ChangeLanguage sends an empty container
    /// and no language value, so the locale is taken from the header fields the container carries.
    /// DownloadWaybillDocument and GetAccountStatement return base64 text that the caller must
    /// decode into a file. Return types mirror the server payloads, so an IEnumerable or List may
    /// come back null instead of empty if the server sends no content; callers should check before
    /// iterating.
    /// </summary>
    public static class MyLorredexService
    {
        /// <summary>
        /// Retrieves all the user information.
        /// </summary>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<User> GetUser(string authToken) 
            => await RestServices.GetServiceData<User>($"{RestServices.ApiUrl}/api/user/contactdetails", authToken: authToken);

        /// <summary>
        /// Adds a new address for the current user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<int?> AddAddress(AppRequestHeaderContainer<Address> body, string authToken)
            => await RestServices.GetServiceData<int?>($"{RestServices.ApiUrl}/api/AddressBook/m_add", JsonConvert.SerializeObject(body), authToken);
        
        /// <summary>
        /// Updates an existing address of the user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> EditAddress(AppRequestHeaderContainer<Address> body, string authToken)
            => await RestServices.PutServiceData<bool>($"{RestServices.ApiUrl}/api/AddressBook/m_update", JsonConvert.SerializeObject(body), authToken);
        
        /// <summary>
        /// Make an existing address the primary address of current user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> FavouriteAddress(AppRequestHeaderContainer<FavouriteAddressInput> body, string authToken)
            => await RestServices.PutServiceData<bool>($"{RestServices.ApiUrl}/api/AddressBook/m_favourite", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves information on all the addresses of the current user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<IEnumerable<Address>> GetAddresses(EmptyAppRequestHeaderContainer body, string authToken)
            => await RestServices.GetServiceData<IEnumerable<Address>>($"{RestServices.ApiUrl}/api/AddressBook/m_GetAll", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves MyActivity cards of current user, filtered by type and page.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<IEnumerable<MyActivityCard>> GetMyActivity(AppRequestHeaderContainer<MyActivityFilter> body, string authToken)
            => await RestServices.GetServiceData<IEnumerable<MyActivityCard>>($"{RestServices.ApiUrl}/api/user/myactivity", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves all orders of the user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<IEnumerable<UserOrder>> GetOrderList(AppRequestHeaderContainer<UserOrdersInput> body, string authToken)
            => await RestServices.GetServiceData<IEnumerable<UserOrder>>($"{RestServices.ApiUrl}/api/user/m_Orders", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves all waybills of the user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<IEnumerable<Waybill>> GetWaybills(AppRequestHeaderContainer<GetWaybillsInput> body, string authToken)
            => await RestServices.GetServiceData<IEnumerable<Waybill>>($"{RestServices.ApiUrl}/api/waybill/m_shipments", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves details on a single waybill.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<WaybillDetail> GetWaybillDetail(AppRequestHeaderContainer<GetWaybillDetailInput> body, string authToken)
            => await RestServices.GetServiceData<WaybillDetail>($"{RestServices.ApiUrl}/api/waybill/m_shipmentdetail", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves the pdf of waybill as a base64 string.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<string> DownloadWaybillDocument(AppRequestHeaderContainer<int> body, string authToken)
            => await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/waybill/m_shipmentdocument", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Change the locale of the current user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<int?> ChangeLanguage(EmptyAppRequestHeaderContainer body, string authToken)
            => await RestServices.GetServiceData<int?>($"{RestServices.ApiUrl}/api/device/language", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves a list of CustomerAccounts based on the current user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<List<CustomerAccount>> GetCustomerAccounts(EmptyAppRequestHeaderContainer body, string authToken) 
            => await RestServices.GetServiceData<List<CustomerAccount>>($"{RestServices.ApiUrl}/api/CustomerAccount/m", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieve an account statement of all postings of a customer account and return a file as base64.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<string> GetAccountStatement(AppRequestHeaderContainer<AccountStatementInput> body, string authToken) 
            => await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/CustomerAccount/m_statement", JsonConvert.SerializeObject(body), authToken);
    }
}
