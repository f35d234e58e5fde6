/*
 * Publisher detail: id, name, image data and a postal address in three lines plus town and
 * postcode.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class PublisherGet
    {
        public int PublisherId { get; set; }
        public string PublisherName { get; set; }
        public string ImageData { get; set; }
        /// <summary>
        /// Address parts are separate strings and any of them may be null.
        /// </summary>
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string Town { get; set; }
        public string Postcode { get; set; }
    }
}
