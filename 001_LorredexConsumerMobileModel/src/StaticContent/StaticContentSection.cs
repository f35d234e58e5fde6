using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    /// <summary>
    /// Top node of the content tree, one a site ("/app_en/", "/app_fo/").
    /// </summary>
    public class StaticContentSection
    {
        public List<StaticContentSubSection> SubSections { get; set; }
        public bool HideFromMenu { get; set; }
        public bool LoginRequired { get; set; }
        public int NodeId { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Url { get; set; }
    }
}
