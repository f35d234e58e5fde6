/*
 * Request shape for a brochure search: filters, language, and optional skip and take counts.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class BrochureSearchByFilterParamsInput
    {
        public FilterParameters FilterParameters { get; set; }
        public string LanguageCode { get; set; }
        /// <summary>
        /// Defaults to 2 whenever the caller does not set it.
        /// </summary>
        public int LanguageId { get; set; } = 2;
        public int? SkipCount { get; set; }
        public int? TakeCount { get; set; }
    }
}
