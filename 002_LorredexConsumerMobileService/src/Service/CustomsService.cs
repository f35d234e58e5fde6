using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Customs;
using Lorredex.Consumer.Mobile.Model.Payment;
using Lorredex.Consumer.Mobile.Model.Platform;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// DownloadReceiptWEB and GetReceipt put every value in the URL path and pass only the token as
    /// a named argument, so no body is sent; ids or codes holding '/' or other reserved characters
    /// would change the route, since nothing here escapes them. GetReceipt always uses payment type
    /// 3 in its path, whereas DownloadReceiptWEB takes the type from the caller. The other calls
    /// post a serialized AppRequestHeaderContainer with the token. DownloadDocument returns the
    /// document as a base64 string, while the payment downloads return a DownloadOutput, so callers
    /// decode them differently.
    /// </summary>
    public static class CustomsService
    {
        /// <summary>
        /// Retrieves a byte[] for downloading either a receipt or invoice.
        /// </summary>
        /// <param name="paymentType"></param>
        /// <param name="ccsId"></param>
        /// <param name="refCode"></param>
        /// <param name="languageCode"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<DownloadOutput> DownloadReceiptWEB(int paymentType, string ccsId, string refCode, string languageCode, string authToken)
            => await RestServices.GetServiceData<DownloadOutput>($"{RestServices.ApiUrl}/api/Payment/{paymentType}/{ccsId}/{refCode}/{languageCode}/DownloadReceipt", authToken: authToken);

        /// <summary>
        /// Retrieves a byte[] for downloading an invoice as a document.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<DownloadOutput> DownloadInvoice(AppRequestHeaderContainer<DownloadInvoiceInput> body, string authToken)
            => await RestServices.GetServiceData<DownloadOutput>($"{RestServices.ApiUrl}/api/Payment/m_DownloadInvoice", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves details on a specific customs declaration, including its customs documents and a count of unsaved documents.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<CCSInvoice> GetCCSInvoice(AppRequestHeaderContainer<CCSInvoiceGet> body, string authToken)
            => await RestServices.GetServiceData<CCSInvoice>($"{RestServices.ApiUrl}/api/Customs/m_invoicedetail", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves the payment details of a customs declaration.
        /// </summary>
        /// <param name="ccsId"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<PaymentRequest> GetReceipt(string ccsId, string authToken)
            => await RestServices.GetServiceData<PaymentRequest>($"{RestServices.ApiUrl}/api/payment/3/{ccsId}/GetReceipt", authToken: authToken);

        /// <summary>
        /// Retrieves details on a customs submission, including requested documents and document count.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<CCSSubmission> GetCCSSubmission(AppRequestHeaderContainer<GetCCSSubmissionInput> body, string authToken)
            => await RestServices.GetServiceData<CCSSubmission>($"{RestServices.ApiUrl}/api/Customs/m_detail", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieve a base64 string representing a customs document.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<string> DownloadDocument(AppRequestHeaderContainer<CCSDocumentDownload> body, string authToken)
            => await RestServices.GetServiceData<string>($"{RestServices.ApiUrl}/api/Customs/m_DownloadDoc", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Upload a document to a customs item.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<CCSDocument> UploadCCSDocument(AppRequestHeaderContainer<CCSUploadInput> body, string authToken)
            => await RestServices.GetServiceData<CCSDocument>($"{RestServices.ApiUrl}/api/Customs/m_UploadDoc", JsonConvert.SerializeObject(body), authToken);
    }
}
