using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.Model.Platform;
using Newtonsoft.Json.Linq;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// Every call posts the serialized header container with the token. GetUserNotifications yields
    /// raw JObject items rather than a typed model, so callers read the fields by name and must
    /// cope with a missing one. UpdateToken and the topics call send an empty container, so the
    /// device token travels in the header fields. Read and delete both take a
    /// NotificationIdContainer and report success as a bool.
    /// </summary>
    public static class NotificationService
    {
        /// <summary>
        /// Retrieve notification topics.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<List<string>> GetUserTopics(EmptyAppRequestHeaderContainer body, string authToken) 
            => await RestServices.GetServiceData<List<string>>($"{RestServices.ApiUrl}/api/Notification/topics", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Get the inbox with notifications of the current user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<List<JObject>> GetUserNotifications(EmptyAppRequestHeaderContainer body, string authToken) 
            => await RestServices.GetServiceData<List<JObject>>($"{RestServices.ApiUrl}/api/Notification/list", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Update the notification token of the current device.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<int?> UpdateToken(EmptyAppRequestHeaderContainer body, string authToken)
            => await RestServices.GetServiceData<int?>($"{RestServices.ApiUrl}/api/Device", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Mark a notification/mail as read.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> MarkNotificationsAsRead(AppRequestHeaderContainer<NotificationIdContainer> body, string authToken)
            => await RestServices.GetServiceData<bool>($"{RestServices.ApiUrl}/api/Notification/read", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Mark a notification/mail as deleted.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> MarkNotificationsAsDeleted(AppRequestHeaderContainer<NotificationIdContainer> body, string authToken)
            => await RestServices.GetServiceData<bool>($"{RestServices.ApiUrl}/api/Notification/delete", JsonConvert.SerializeObject(body), authToken);
    }
}
