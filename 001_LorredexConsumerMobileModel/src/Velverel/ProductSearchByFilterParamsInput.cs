/*
 * Product search request, shaped like the brochure search input plus an IsInPageIndexOrder flag.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ProductSearchByFilterParamsInput
    {
        public FilterParameters FilterParameters { get; set; }
        public string LanguageCode { get; set; }
        /// <summary>
        /// Defaults to 2 when not set, as in the brochure search input.
        /// </summary>
        public int LanguageId { get; set; } = 2;
        public int? SkipCount { get; set; }
        public int? TakeCount { get; set; }
        public bool IsInPageIndexOrder { get; set; }
    }
}
