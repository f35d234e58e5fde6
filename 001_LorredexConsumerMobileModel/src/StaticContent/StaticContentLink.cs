/*
 * A link's target, title and URL; StaticContentModuleContent uses it three times.
 */
using Newtonsoft.Json;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    public class StaticContentLink
    {
        public string Target { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
