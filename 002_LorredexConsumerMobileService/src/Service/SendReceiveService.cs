/*
 * Client calls for pricing, countries, customs data, invoices, orders and document downloads. Most
 * methods pass a Json.NET-serialized AppRequestHeaderContainer plus token straight to RestServices
 * and return the typed result. Two price-matrix calls instead fetch a raw string and deserialize
 * it here, returning an empty list when the string is null. Adding and removing an invoice share
 * one endpoint and differ only in the IsRemove flag they write onto the caller's body before
 * sending. The weight-boundary, letter-size and default-interval calls send neither body nor
 * token.
 */
using Lorredex.Consumer.Mobile.Model.PriceMatrix;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    public static class SendReceiveService
    {
        public static async Task<IEnumerable<Model.PriceMatrix.TransportType>> GetServiceOptions(AppRequestHeaderContainer<FindServiceOptionDetails> details, string authToken)
        {
            // The result is fetched as a string and deserialized here; a null string gives an
            // empty list, so a null fetch never reaches DeserializeObject.
            var result = await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/PriceMatrix/m_ServiceOptions", JsonConvert.SerializeObject(details), authToken);
            if (result == null)
            {
                return new List<Model.PriceMatrix.TransportType>();
            }
            return JsonConvert.DeserializeObject<IEnumerable<Model.PriceMatrix.TransportType>>(result);
        }

        /// <summary>
        /// Called with only a URL: no body and no token.
        /// </summary>
        public static async Task<List<decimal>> GetFindPricesWeightBoundaries()
        {
            return await RestServices.GetServiceData<List<decimal>>($"{RestServices.ApiUrl}/api/FindPrices");
        }

        public static async Task<IEnumerable<Model.PriceMatrix.TransportType>> GetFindPricesLetterSizes()
        {
            // As in GetServiceOptions, a null string becomes an empty list before
            // DeserializeObject.
            var str = await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/PriceMatrix/LetterSizes");
            if (str == null)
            {
                return new List<Model.PriceMatrix.TransportType>();
            }
            return JsonConvert.DeserializeObject<IEnumerable<Model.PriceMatrix.TransportType>>(str);
        }

        /// <summary>
        /// The body carries only the header container; no token is passed.
        /// </summary>
        public static async Task<IEnumerable<Country>> GetCountries(EmptyAppRequestHeaderContainer body)
        {
            return await RestServices.GetServiceData<IEnumerable<Country>>($"{RestServices.ApiUrl}/api/AddressBook/m_countries", JsonConvert.SerializeObject(body));
        }

        /// <summary>
        /// The token defaults to null, so the call can also be made without one.
        /// </summary>
        public static async Task<IEnumerable<CustomsShipmentType>> GetShipmentTypes(EmptyAppRequestHeaderContainer body, string token = null)
        {
            return await RestServices.GetServiceData<IEnumerable<CustomsShipmentType>>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_CustomsShipmentTypes", JsonConvert.SerializeObject(body), token);
        }

        public static async Task<object> AddInvoice(AppRequestHeaderContainer<InvoiceAddRemove> body, string token)
        {
            // Writes onto the caller's own Input object, so the flag stays set after the call; a
            // null Input throws before any request is made.
            body.Input.IsRemove = false;
            return await RestServices.PutServiceData<object>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_AddRemoveInvoice", JsonConvert.SerializeObject(body), token);
        }

        public static async Task<object> RemoveInvoice(AppRequestHeaderContainer<InvoiceAddRemove> body, string token)
        {
            // Same endpoint as AddInvoice; only the flag differs, and it too stays set on the
            // caller's object.
            body.Input.IsRemove = true;
            return await RestServices.PutServiceData<object>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_AddRemoveInvoice", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// The IncoTermsInput is wrapped in the header container and the IncoTermsResponse is
        /// returned as received.
        /// </summary>
        public static async Task<IncoTermsResponse> GetIncoTerms(AppRequestHeaderContainer<IncoTermsInput> body, string token)
        {
            return await RestServices.GetServiceData<IncoTermsResponse>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_IncoTerms", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// Creation returns a string, while UpdateOrder returns a bool through PutServiceData.
        /// </summary>
        public static async Task<string> CreateOrder(AppRequestHeaderContainer<SendReceiveOrder> body, string token)
        {
            return await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_createorder", JsonConvert.SerializeObject(body), token);
        }

        public static async Task<bool> UpdateOrder(AppRequestHeaderContainer<SendReceiveOrderUpdate> body, string token)
        {
            return await RestServices.PutServiceData<bool>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_updateorder", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// The OrderGetInput in the body identifies the order; the result is returned typed as
        /// ExistingSendReceiveOrder.
        /// </summary>
        public static async Task<ExistingSendReceiveOrder> GetOrder(AppRequestHeaderContainer<OrderGetInput> body, string token)
        {
            return await RestServices.GetServiceData<ExistingSendReceiveOrder>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_getorder", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// The container's input is a bare string rather than a model object.
        /// </summary>
        public static async Task<List<PaymentCode>> GetPaymentCodes(AppRequestHeaderContainer<string> body, string token)
        {
            return await RestServices.GetServiceData<List<PaymentCode>>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_PaymentCodes", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// Like the two print downloads below, this returns a DownloadOutput from a GetServiceData
        /// call.
        /// </summary>
        public static async Task<DownloadOutput> DownloadReceipt(AppRequestHeaderContainer<DownloadReceiptInput> body, string token)
        {
            return await RestServices.GetServiceData<DownloadOutput>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_DownloadReceipt", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// Takes a bare string input, as DownloadCN22 does.
        /// </summary>
        public static async Task<DownloadOutput> DownloadPrintLabel(AppRequestHeaderContainer<string> body, string token)
        {
            return await RestServices.GetServiceData<DownloadOutput>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_DownloadPrintLabel", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// Although named for CN22, this calls the m_CDSPrint endpoint.
        /// </summary>
        public static async Task<DownloadOutput> DownloadCN22(AppRequestHeaderContainer<string> body, string token)
        {
            return await RestServices.GetServiceData<DownloadOutput>($"{RestServices.ApiUrl}/api/SendReceiveOrder/m_CDSPrint", JsonConvert.SerializeObject(body), token);
        }

        public static async Task<List<DefaultWeightInterval>> GetDefaultWeightIntervals()
        {
            // Like GetFindPricesWeightBoundaries, this sends neither a body nor a token.
            return await RestServices.GetServiceData<List<DefaultWeightInterval>>($"{RestServices.ApiUrl}/api/PriceMatrix/DefaultWeightIntervals");
        }
    }
}
