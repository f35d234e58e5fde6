/*
 * Holds the static content payload: a list of sections plus global CSS, JS, hash, cache and timing
 * strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.StaticContent
{
    public class StaticContentContainer
    {
        public string CacheStatus { get; set; }
        public string CDN { get; set; }
        public string ENDOFFILEENDOFFILE { get; set; }
        public string GlobalCss { get; set; }
        public string GlobalJs { get; set; }
        public string Hash { get; set; }
        /// <summary>
        /// LastUpdate is kept as a string, not a DateTime, so no date parsing happens here.
        /// </summary>
        public string LastUpdate { get; set; }
        public string Performace { get; set; }
        public List<StaticContentSection> Sections { get; set; }
        public string Timings { get; set; }
        public int WebClientDataLength { get; set; }
        public int WebClientRequests { get; set; }

    }
}
