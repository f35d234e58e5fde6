using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.Service.Service;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// Every call here serializes the whole header container with Json.NET and posts it through
    /// RestServices.GetServiceData, so the server receives both the header fields and the typed
    /// input. The token is optional and defaults to null, so callers may omit it; how a null token
    /// is handled is up to GetServiceData.
    /// </summary>
    public static class TrackTraceService
    {
        /// <summary>
        /// Gets the track trace details.
        /// </summary>
        /// <param name="body">The request body.</param>
        /// <param name="token">The token.</param>
        /// <returns>IEnumerable&lt;ItemTrace&gt;.</returns>
        public static async Task<IEnumerable<ItemTrace>> GetTrackTraceDetails(AppRequestHeaderContainer<TrackTraceRegisterInput> body, string token = null) => await RestServices.GetServiceData<IEnumerable<ItemTrace>>(RestServices.ApiUrl + "/api/TrackTrace/m_trace", JsonConvert.SerializeObject(body), token);

        /// <summary>
        /// Registers the multiple track trace.
        /// </summary>
        /// <param name="body">The request body.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public static async Task<bool> RegisterMultipleTrackTrace(AppRequestHeaderContainer<TrackTraceRegisterMultipleInput> body, string token = null) => await RestServices.GetServiceData<bool>(RestServices.ApiUrl + "/api/TrackTrace/multiregster", JsonConvert.SerializeObject(body), token);

        /// <summary>
        /// Removes the track trace registration.
        /// </summary>
        /// <param name="body">The request body.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public static async Task<bool> RemoveTrackTraceRegistration(AppRequestHeaderContainer<TrackTraceRemoveInput> body, string token = null) => await RestServices.GetServiceData<bool>(RestServices.ApiUrl + "/api/TrackTrace/remove", JsonConvert.SerializeObject(body), token);

        /// <summary>
        /// Gets the track trace registrations.
        /// </summary>
        /// <param name="body">The request body.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IEnumerable&lt;TrackTraceRegistration&gt;&gt;.</returns>
        public static async Task<IEnumerable<TrackTraceRegistration>> GetTrackTraceRegistrations(EmptyAppRequestHeaderContainer body, string token = null) => await RestServices.GetServiceData<IEnumerable<TrackTraceRegistration>>(RestServices.ApiUrl + "/api/TrackTrace/list", JsonConvert.SerializeObject(body), token);
    }
}
