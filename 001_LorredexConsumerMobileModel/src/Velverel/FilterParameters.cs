/*
 * Search filters used by both the brochure and product search inputs.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class FilterParameters
    {
        /// <summary>
        /// Text filters start as empty strings rather than null, while BrochureId, MinPrice and
        /// MaxPrice start null.
        /// </summary>
        public string Keyword { get; set; } = "";
        public string Name { get; set; } = "";
        public string Categories { get; set; } = "";
        public string Departments { get; set; } = "";
        public string SubDepartments { get; set; } = "";
        public string Manufacturers { get; set; } = "";
        public string Publishers { get; set; } = "";
        public string BrochureId { get; set; }
        public string MinPrice { get; set; }
        public string MaxPrice { get; set; }
        /// <summary>
        /// Unlike the IsIncludeImage on the shopping list inputs, this one starts true.
        /// </summary>
        public bool IsIncludeImage { get; set; } = true;
    }
}
