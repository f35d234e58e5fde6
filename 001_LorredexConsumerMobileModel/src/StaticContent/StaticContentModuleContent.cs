/*
 * Module body: text fields, an image string, three link slots, and a Modules list that lets
 * modules nest recursively.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    public class StaticContentModuleContent
    {
        public List<StaticContentModule> Modules { get; set; }
        public string Title { get; set; }
        public string FriendlyName { get; set; }
        public StaticContentLink Link { get; set; }
        public string TechnicalName { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Numbered link slots sit beside Link as fields, not a list.
        /// </summary>
        public StaticContentLink Item1Link { get; set; }
        public StaticContentLink Item2Link { get; set; }
    }
}
