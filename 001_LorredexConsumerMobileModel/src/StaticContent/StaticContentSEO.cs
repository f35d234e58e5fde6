/*
 * Meta description, robots and title strings attached to categories and pages.
 */
using Newtonsoft.Json;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    public class StaticContentSEO
    {
        public string MetaDescription { get; set; }
        public string MetaRobots { get; set; }
        public string MetaTitle { get; set; }
    }
}
