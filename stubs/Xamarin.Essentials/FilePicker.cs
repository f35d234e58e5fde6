// Stands in for Xamarin.Essentials.FilePicker: the user picks the file the host names in
// HostBridge.NextPickedFile (none: the pick is cancelled). The pick is reported to the host.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FilePicker
    {
        /// <summary>
        /// The named file, or null when the user cancels.
        /// </summary>
        public static Task<FileResult> PickAsync()
        {
            var path = HostBridge.NextPickedFile;
            HostBridge.NextPickedFile = null;

            HostBridge.Report(path == null ? "file picker cancelled" : $"file picker {path}");
            return Task.FromResult(path == null ? null : new FileResult(path));
        }
    }

    public class FileResult
    {
        static readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>
        {
            [".pdf"] = "application/pdf",
            [".jpg"] = "image/jpeg",
            [".jpeg"] = "image/jpeg",
            [".png"] = "image/png",
            [".gif"] = "image/gif",
            [".txt"] = "text/plain",
        };

        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        /// <summary>
        /// The MIME type by the file's extension; "application/octet-stream" when it is not known.
        /// </summary>
        public string ContentType => contentTypes.TryGetValue(Path.GetExtension(FullPath).ToLowerInvariant(), out var contentType) ? contentType : "application/octet-stream";

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }
}
