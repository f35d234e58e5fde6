/*
 * Records one metric event: the action taken, the feature and section it came from and went to,
 * with free-form source and target values and extra JSON.
 */
namespace Lorredex.Consumer.Mobile.Model.Metrics
{
    public class InsertMetric
    {
        /// <summary>
        /// This static field is public and writable; MetricAppId copies its value when each
        /// instance is created, so a change affects only instances built afterwards.
        /// </summary>
        public static byte MetricAppId_Lorredex = 1;
        public byte MetricAppId { get; set; } = MetricAppId_Lorredex;
        public MetricActionType? MetricActionTypeId { get; set; }
        public MetricAppFeature? MetricAppSourceFeatureId { get; set; }
        public MetricAppFeatureSection? MetricAppSourceFeatureSectionId { get; set; }
        public MetricAppFeature? MetricAppTargetFeatureId { get; set; }
        public MetricAppFeatureSection? MetricAppTargetFeatureSectionId { get; set; }
        public string MetricSourcePrimaryValue { get; set; }
        public string MetricSourceSecondaryValue { get; set; }
        public string MetricTargetPrimaryValue { get; set; }
        public string MetricTargetSecondaryValue { get; set; }
        public string MetricJson { get; set; }
    }
}
