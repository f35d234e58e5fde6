/*
 * Wraps the payment endpoints: each method builds a URL from RestServices.ApiUrl or
 * RestServices.DibsUrl, serializes any request with Json.NET, and hands URL, body and token to a
 * RestServices helper. The class holds no state, so calls need no particular order. Status updates
 * come in two overloads that meet in the int version. The hosted payment page URL is the one place
 * where a query string is built by hand, adding each optional parameter only when it has a value.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Payment;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    public static class PaymentService
    {
        public static async Task<PaymentInfo> GetPaymentInfo(Model.Platform.AppRequestHeaderContainer<PaymentInfoRequest> body, string token)
        {
            return await RestServices.GetServiceData<PaymentInfo>(RestServices.ApiUrl + "/api/Payment/m_PaymentInfo", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// Casts the enum to its int value and delegates, so both overloads send the same request
        /// body.
        /// </summary>
        public static Task<bool> UpdatePaymentStatus(ServiceType serviceTypeId, string reference, string token, bool isAttempted = false)
        {
            return UpdatePaymentStatus((int)serviceTypeId, reference, token, isAttempted);
        }

        /// <summary>
        /// Reference, service type and attempt flag travel in the JSON body; the result is whatever
        /// PutServiceDataWithNullResponse reports.
        /// </summary>
        public static async Task<bool> UpdatePaymentStatus(int serviceTypeId, string reference, string token, bool isAttempted = false)
        {
            var updatePaymentStatus = new DIBSPaymentStatusUpdate
            {
                IsAttemptedPayment = isAttempted,
                OrderReference = reference,
                ServiceTypeId = serviceTypeId
            };
            // The URL ends at "/api/Payment/" with no reference in the path; the body alone
            // identifies the order.
            return await RestServices.PutServiceDataWithNullResponse(RestServices.ApiUrl + "/api/Payment/", JsonConvert.SerializeObject(updatePaymentStatus), token);
        }

        public static async Task<PaymentRequest> GetReceipt(int serviceTypeId, string reference, string authToken)
        {
            // Service type and reference go into the path unescaped, with no body; e.g. 3 and
            // "AB12" give ".../api/payment/3/AB12/GetReceipt".
            return await RestServices.GetServiceData<PaymentRequest>($"{RestServices.ApiUrl}/api/payment/{serviceTypeId}/{reference}/GetReceipt", null, authToken);
        }

        public static async Task<string> GetPaymentURL(string locale, int? serviceTypeId, string orderId, decimal amount, string email, string referenceCode, string token, string scrambledDeviceIdentifier)
        {
            // The base query string is built by plain concatenation, so locale and the device
            // identifier are not URL-encoded and are inserted even when null or empty.
            string url = RestServices.DibsUrl + "/payment/WebPay?locale=" + locale + "&systemType=5&deviceIdentifier=" + scrambledDeviceIdentifier;

            // The parameter is added only when the nullable has a value, so a null service type
            // leaves serviceType out of the query entirely.
            if (serviceTypeId != null)
            {
                url = url + "&serviceType=" + serviceTypeId;
            }

            if (!string.IsNullOrEmpty(orderId))
            {
                // A whitespace-only orderId passes IsNullOrEmpty, then trims to "" and yields an
                // empty "&orderId=" rather than being skipped.
                url = url + "&orderId=" + Uri.EscapeDataString(orderId.Trim());
            }

            // Amount is the only optional-looking value always sent; InvariantCulture keeps 12.5m
            // as "12.5" on comma-decimal locales, and 12.50m stays "12.50".
            url = url + "&amount=" + amount.ToString(CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(email))
            {
                url = url + "&paidByEmail=" + Uri.EscapeDataString(email.Trim());
            }

            if (!string.IsNullOrEmpty(referenceCode))
            {
                url = url + "&referenceCode=" + Uri.EscapeDataString(referenceCode.Trim());
            }

            // No body is sent; the finished URL carries every parameter.
            return await RestServices.GetServiceData<string>(url, null, token);
        }

        public static async Task<List<PaymentAndReceiptItem>> GetPaymentsReceipts(Model.Platform.AppRequestHeaderContainer<PaymentsReceiptsInput> body, string token)
        {
            return await RestServices.GetServiceData<List<PaymentAndReceiptItem>>(RestServices.ApiUrl + "/api/User/paymentsandreceipts", JsonConvert.SerializeObject(body), token);
        }
    }
}
