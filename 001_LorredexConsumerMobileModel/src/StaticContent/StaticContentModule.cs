/*
 * A content module with its type names and optional numeric type id; Content may nest further
 * modules through its own Modules list.
 */
using Newtonsoft.Json;
using System;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    public class StaticContentModule
    {
        public StaticContentModuleContent Content { get; set; }
        public string ModuleType { get; set; }
        public string ModuleUmbracoType { get; set; }
        public int? ModuleTypeId { get; set; }
        /// <summary>
        /// String of html content.
        /// Only for XML
        /// </summary>
        public string HTML { get; set; }
    }
}
