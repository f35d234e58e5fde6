/*
 * A page inside a StaticContentCategory: menu display fields, access and visibility flags, its
 * modules and SEO metadata, and its URL and node id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    public class StaticContentPage
    {
        public bool HideFromMenu { get; set; }
        public bool LoginRequired { get; set; }
        /// <summary>
        /// The Menu strings are carried as given; nothing here derives or validates them.
        /// </summary>
        public string MenuDescription { get; set; }
        public string MenuGroup { get; set; }
        public string MenuIcon { get; set; }
        public string MenuSplitter { get; set; }
        public List<StaticContentModule> Modules { get; set; }
        public int NodeId { get; set; }
        public StaticContentSEO SEO { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string TypeImpersonator { get; set; }
        public string Url { get; set; }
    }
}
