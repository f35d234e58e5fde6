/*
 * Publisher id and name pair, with id 0 and name null until set.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class BrochurePublisher
    {
        public int PublisherId { get; set; }
        public string PublisherName { get; set; }
    }
}
