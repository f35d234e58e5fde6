/*
 * A level of the static content tree above categories: its Categories list, a footer HTML string,
 * a home page value, flags, title, type and URL.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    public class StaticContentSubSection
    {
        public List<StaticContentCategory> Categories { get; set; }
        public string FooterHtml { get; set; }
        public bool HideFromMenu { get; set; }
        public string HomePage { get; set; }
        public bool LoginRequired { get; set; }
        public int NodeId { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Url { get; set; }
    }
}
