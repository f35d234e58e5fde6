using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Order;
using Lorredex.Consumer.Mobile.Service.Service;
using static Lorredex.Consumer.Mobile.Service.Service.RestServices;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// Customs document upload goes through the app API with a token. The two missing-document
    /// calls go to separate form hosts, and the form submission sends no token.
    /// </summary>
    public static class UploadFileService
    {
        /// <summary>
        /// Uploads the documents.
        /// </summary>
        /// <param name="invoice">The documents to upload.</param>
        /// <param name="token">The authentication token.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public static async Task<bool> UploadDocuments(UploadDocuments invoice, string token) => await RestServices.GetServiceData<bool>($"{RestServices.ApiUrl}/api/customs/upload", JsonConvert.SerializeObject(invoice), token);

        /// <summary>
        /// Uploads a missing document to the forms storage.
        /// </summary>
        /// <param name="dataPath">The storage path prefix.</param>
        /// <param name="filename">The file name.</param>
        /// <param name="AWSAccessKeyId">The access key id.</param>
        /// <param name="acl">The access control list.</param>
        /// <param name="policy">The upload policy.</param>
        /// <param name="signature">The policy signature.</param>
        /// <param name="fileData">The file data.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public static async Task<bool> UploadMissingDocument(string dataPath, string filename, string AWSAccessKeyId, string acl, string policy, string signature, string fileData)
        {
            // The form field names are the ones expected by an S3-style browser POST upload. The
            // "key" value is the storage path prefix joined directly to the file name, so dataPath
            // must end with its own separator, for example "forms/a/" plus "x.pdf".
            var form = new MultipartFormDataContent
            {
                { new StringContent(dataPath + filename), "key" },
                { new StringContent(AWSAccessKeyId), "AWSAccessKeyId" },
                { new StringContent(acl), "acl" },
                { new StringContent(policy), "policy" },
                { new StringContent(signature), "signature" },
                { new StringContent(fileData), "file" }
            };
            // A new HttpClient is created and disposed for every upload, and the response is
            // disposed when the method returns.
            using var client = new HttpClient();
            using var response = await client.PostAsync($"{RestServices.FormsStorageUrl}/", form);
            // A non-success status throws HttpRequestException instead of returning false, so
            // callers must handle both the exception and a false result.
            response.EnsureSuccessStatusCode();
            // The upload succeeded when the response carries a Location header
            if (response.Headers.Any(h => h.Key == "Location"))
            {
                return true;
            }
            // A success status without a Location header still counts as a failed upload.
            return false;
        }

        /// <summary>
        /// Submits the missing documents form.
        /// </summary>
        /// <param name="body">The form submission.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public static async Task<bool> UploadMissingDocumentsForm(UploadMissingModel body) {

            // The response is read as a plain string and compared exactly and case-sensitively, so
            // any other text, including null, yields false.
            var res = await RestServices.GetServiceData<string>($"{RestServices.FormsUrl}/API/ThFormApi/ThForm/SaveSubmission", JsonConvert.SerializeObject(body));
            return res == "success";
        }

    }
}
