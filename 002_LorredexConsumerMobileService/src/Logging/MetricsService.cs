using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Service.Service;
using System;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.Service.Logging
{
    /// <summary>
    /// Posts usage metrics and tickets to the app API using the caller's authentication token.
    /// </summary>
    public static class MetricsService
    {
        /// <summary>
        /// Submits the metrics.
        /// </summary>
        /// <param name="body">The request body.</param>
        /// <param name="authToken">The authentication token.</param>
        /// <param name="metricActionType">Type of the metric action.</param>
        /// <param name="metricSourceAppFeature">The metric source application feature.</param>
        /// <param name="metricSourceAppFeatureSection">The metric source application feature section.</param>
        /// <param name="metricTargetAppFeature">The metric target application feature.</param>
        /// <param name="metricTargetAppFeatureSection">The metric target application feature section.</param>
        /// <param name="srcPrimaryValue">The source primary value.</param>
        /// <param name="srcSecondaryValue">The source secondary value.</param>
        /// <param name="tgtPrimaryValue">The target primary value.</param>
        /// <param name="tgtSecondaryValue">The target secondary value.</param>
        /// <param name="metricJson">The metric json.</param>
        /// <returns>Task.</returns>
        public static async Task<bool> SubmitMetrics(AppRequestHeaderContainer<InsertMetric> body, string authToken, MetricActionType metricActionType, MetricAppFeature? metricSourceAppFeature, MetricAppFeatureSection? metricSourceAppFeatureSection, MetricAppFeature? metricTargetAppFeature, MetricAppFeatureSection? metricTargetAppFeatureSection, string srcPrimaryValue = null, string srcSecondaryValue = null, string tgtPrimaryValue = null, string tgtSecondaryValue = null, string metricJson = null)
        {
            // The nullable feature and section arguments are passed through unchanged, so null
            // means that part was not given. The value arguments and metricJson default to null.
            var input = new InsertMetric()
            {
                MetricActionTypeId = metricActionType,
                MetricAppSourceFeatureId = metricSourceAppFeature,
                MetricAppSourceFeatureSectionId = metricSourceAppFeatureSection,
                MetricAppTargetFeatureId = metricTargetAppFeature,
                MetricAppTargetFeatureSectionId = metricTargetAppFeatureSection,
                MetricSourcePrimaryValue = srcPrimaryValue,
                MetricSourceSecondaryValue = srcSecondaryValue,
                MetricTargetPrimaryValue = tgtPrimaryValue,
                MetricTargetSecondaryValue = tgtSecondaryValue,
                MetricJson = metricJson
            };
            // Any Input already on the caller's container is overwritten, so the same container
            // cannot carry two metrics at once.
            body.Input = input;
            // The result is whatever boolean GetServiceData returns for the response, and it is
            // returned to the caller unchanged.
            var result = await RestServices.GetServiceData<bool>(RestServices.ApiUrl + "/api/Metrics", JsonConvert.SerializeObject(body), authToken);

            return result;
        }

        /// <summary>
        /// Creates the ticket.
        /// </summary>
        /// <param name="body">The ticket.</param>
        /// <param name="authToken">The authentication token.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public static async Task<bool> CreateTicket(Ticket body, string authToken)
        {
            // Ticket fields that are null, such as Email, are serialized with Json.NET's default
            // settings.
            var result = await RestServices.GetServiceData<bool>(RestServices.ApiUrl + "/api/Ticket", JsonConvert.SerializeObject(body), authToken);
            return result;
        }
    }
}
