/*
 * Request naming one publisher by id, plus a language code.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class GetPublisherInput
    {
        public int PublisherId { get; set; }
        public string LanguageCode { get; set; }
    }
}
