/*
 * Describes one card in the activity list: its service, a title, two subtitles and the card's
 * content as a JSON string.
 */
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class MyActivityCard
    {
        public ServiceType Service { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Subtitle2 { get; set; }
        public string ContentJson { get; set; }
    }
}
