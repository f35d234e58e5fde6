using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.PriceMatrix;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// Order calls post a serialized AppRequestHeaderContainer with the user's token, while the
    /// PriceMatrix lookups send neither and go by query string alone. GetSizeOptions and
    /// GetCountryGroups fetch the payload as a string and deserialize it here with JsonConvert, so
    /// they depend on the server returning a JSON text that itself holds the list. The weight is
    /// formatted with the invariant culture so that 1.5 is sent as "1.5" and never "1,5" on devices
    /// with a comma decimal separator, which would break the query value. Receipt and CN22
    /// downloads return a DownloadOutput, and the CN22 route lives under SendReceiveOrder even
    /// though it sits in this service.
    /// </summary>
    public static class BuyPostageService
    {
        /// <summary>
        /// Creates a postage order.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<string> CreateOrder(AppRequestHeaderContainer<BuyPostageOrder> body, string authToken)
            => await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/BuyPostage/m_upsert", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves a specific postage order.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<ExistingBuyPostageOrder> GetOrder(AppRequestHeaderContainer<BuyPostageGetInput> body, string authToken)
            => await RestServices.GetServiceData<ExistingBuyPostageOrder>($"{RestServices.ApiUrl}/api/BuyPostage/m_getorder", JsonConvert.SerializeObject(body), authToken);
        
        /// <summary>
        /// Retrieves a decimal-list of all used weight-boundaries.
        /// </summary>
        /// <returns></returns>
        public static async Task<List<decimal>> GetWeightBoundaries()
            => await RestServices.GetServiceData<List<decimal>>($"{RestServices.ApiUrl}/api/PriceMatrix/BuyPostageWeights");

        /// <summary>
        /// Retrieves a list of viable transport-options (sizes), given the country-scheme index and weight.
        /// </summary>
        /// <param name="countryIndex"></param>
        /// <param name="weight"></param>
        /// <returns></returns>
        public static async Task<List<TransportType>> GetSizeOptions(int countryIndex, decimal weight)
            => JsonConvert.DeserializeObject<List<TransportType>>(await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/PriceMatrix/BuyPostageSizeOptions?countrySchemeId={countryIndex}&weight={weight.ToString(NumberFormatInfo.InvariantInfo)}"));

        /// <summary>
        /// Retrieved a list of all country-schemes with their index.
        /// </summary>
        /// <returns></returns>
        public static async Task<List<CountryGroup>> GetCountryGroups()
            => JsonConvert.DeserializeObject<List<CountryGroup>>(await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/PriceMatrix/BuyPostageCountrySchemes"));

        /// <summary>
        /// Retrieve order-confirmation-document for a specific order.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<BuyPostageConfirmation> GetOrderConfirmation(AppRequestHeaderContainer<BuyPostageGetInput> body, string authToken)
            => await RestServices.GetServiceData<BuyPostageConfirmation>($"{RestServices.ApiUrl}/api/BuyPostage/m_OrderConfirmation", JsonConvert.SerializeObject(body), authToken);


        /// <summary>
        /// Retrieves a byte[] for downloading a receipt/OrderConfirmation as a document.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static async Task<DownloadOutput> DownloadReceipt(AppRequestHeaderContainer<BuyPostageDownloadReceiptInput> body, string token)
            => await RestServices.GetServiceData<DownloadOutput>($"{RestServices.ApiUrl}/api/BuyPostage/m_DownloadReceipt", JsonConvert.SerializeObject(body), token);

        /// <summary>
        /// Retrieves a byte[] for downloading a CN22 as a document.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static async Task<DownloadOutput> DownloadCN22(AppRequestHeaderContainer<string> body, string token)
            => await RestServices.GetServiceData<DownloadOutput>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_CDSPrint", JsonConvert.SerializeObject(body), token);
    }
}
