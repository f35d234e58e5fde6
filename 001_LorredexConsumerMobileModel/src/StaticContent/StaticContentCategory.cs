/*
 * A category in the static content tree: StaticContentSubSection lists these, and each one holds
 * its own pages, modules and SEO metadata.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    public class StaticContentCategory
    {
        /// <summary>
        /// Same two flags as on StaticContentPage and StaticContentSubSection.
        /// </summary>
        public bool HideFromMenu { get; set; }
        public bool LoginRequired { get; set; }
        public List<StaticContentModule> Modules { get; set; }
        public int NodeId { get; set; }
        public List<StaticContentPage> Pages { get; set; }
        public StaticContentSEO SEO { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string TypeImpersonator { get; set; }
        public string Url { get; set; }
    }
}
