/*
 * Holds a filtered brochure result: BrochuresFilterable pairs applicable categories with a list of
 * BrochureSummary items, each giving ids, a validity window, publisher and image fields.
 */
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    /// <summary>
    /// Both lists start null, so code must check them before iterating.
    /// </summary>
    public class BrochuresFilterable
    {
        public List<ApplicableCategories> ApplicableCategories { get; set; }
        public List<BrochureSummary> BrochureList { get; set; }
    }

    public class BrochureSummary
    {
        public int BrochureId { get; set; }
        public int PublisherId { get; set; }
        public int CategoryId { get; set; }
        public string ThumbPath { get; set; }
        /// <summary>
        /// DateTime is a value type, so unset start and end read as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime ValidStart { get; set; }
        public DateTime ValidEnd { get; set; }
        public string PublisherName { get; set; }
        public string ImageData { get; set; }
        public int ProductCount { get; set; }
        public string BrochureUrl { get; set; }
    }
}
