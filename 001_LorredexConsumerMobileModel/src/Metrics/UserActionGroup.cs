/*
 * Groups the actions a user took within one feature and an optional section; each UserAction
 * records its type, label, source, old and new values and a timestamp.
 */
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Metrics
{
    public class UserActionGroup
    {
        public MetricAppFeature MetricAppFeature { get; set; }
        public MetricAppFeatureSection? MetricAppFeatureSection { get; set; }
        /// <summary>
        /// Not initialised, so it is null until a list is assigned.
        /// </summary>
        public List<UserAction> UserActions { get; set; }
    }

    public class UserAction
    {
        public UserActionType ActionType { get; set; }
        public string Label { get; set; }
        public string SourceType { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
