/*
 * Returns a downloaded file as a name plus its content held in a string.
 */
namespace Lorredex.Consumer.Mobile.Model.Platform
{
    public class DownloadOutput
    {
        public string FileName { get; set; }
        public string Content { get; set; }
    }
}
