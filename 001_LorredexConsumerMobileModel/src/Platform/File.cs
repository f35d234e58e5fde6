/*
 * Describes a file by name, path, MIME type and stream; inside this namespace, File means this
 * class, not System.IO.File.
 */
using System.IO;

namespace Lorredex.Consumer.Mobile.Model.Platform
{
    public class File
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string MimeType { get; set; }
        /// <summary>
        /// The class does not implement IDisposable, so whoever supplies the stream must close it.
        /// </summary>
        public Stream Stream { get; set; }
    }
}
