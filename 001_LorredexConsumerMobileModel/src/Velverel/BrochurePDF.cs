/*
 * A brochure file, holding its file name and its content as a string.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class BrochurePDF
    {
        public string FileName { get; set; }
        public string Content { get; set; }
    }
}
