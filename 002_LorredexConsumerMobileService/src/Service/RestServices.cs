using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// Sends the services' requests: JSON bodies, an optional Bearer token, replies read with
    /// Json.NET. A failed status answers default(T), except where the caller asks to read the reply
    /// whatever its status.
    /// </summary>
    public static class RestServices
    {
        /// <summary>
        /// Base addresses, without a trailing slash. Set them before any service is first used:
        /// StaticContentService copies ApiUrl once.
        /// </summary>
        public static string ApiUrl { get; set; } = "https://api.lorredex.example";
        public static string VelverelUrl { get; set; } = "https://velverel.lorredex.example";
        public static string DibsUrl { get; set; } = "https://payment.lorredex.example";
        public static string ContentUrl { get; set; } = "https://content.example";
        public static string FormsStorageUrl { get; set; } = "https://forms-storage.example";
        public static string FormsUrl { get; set; } = "https://forms.example";

        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Posts body when there is one, else gets. contentType defaults to JSON; readErrorReply
        /// reads the reply into T even when the status is not a success.
        /// </summary>
        public static async Task<T> GetServiceData<T>(string url, string body = null, string authToken = null, string contentType = null, bool readErrorReply = false)
        {
            var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (body != null)
                request.Content = new StringContent(body, Encoding.UTF8, contentType ?? "application/json");
            return await Send<T>(request, authToken, readErrorReply);
        }

        public static async Task<T> PutServiceData<T>(string url, string body, string authToken)
        {
            var request = new HttpRequestMessage(HttpMethod.Put, url) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            return await Send<T>(request, authToken, false);
        }

        /// <summary>
        /// Puts body and tells whether the status was a success; the reply is not read.
        /// </summary>
        public static async Task<bool> PutServiceDataWithNullResponse(string url, string body, string authToken)
        {
            var request = new HttpRequestMessage(HttpMethod.Put, url) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            if (!string.IsNullOrEmpty(authToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
            using var response = await client.SendAsync(request);
            return response.IsSuccessStatusCode;
        }

        private static async Task<T> Send<T>(HttpRequestMessage request, string authToken, bool readErrorReply)
        {
            if (!string.IsNullOrEmpty(authToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
            using var response = await client.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            if ((!response.IsSuccessStatusCode && !readErrorReply) || string.IsNullOrWhiteSpace(text))
                return default;
            // A string reply is either a JSON string literal (often holding JSON itself) or plain text.
            if (typeof(T) == typeof(string) && !text.TrimStart().StartsWith("\""))
                return (T)(object)text;
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
