// Stands in for Xamarin.Essentials.Share: what the app hands to the phone's share sheet is reported to the
// host ("share TEXT" or "share FILE-PATH").
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            // Text is always required here because this request has no Uri; Xamarin.Essentials
            // also accepts a Uri alone.
            if (string.IsNullOrEmpty(request.Text))
                throw new ArgumentException("The text to share is empty.", nameof(request));

            HostBridge.Report($"share {request.Text}");
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            if (request?.File == null)
                throw new ArgumentException("A file to share is required.", nameof(request));

            HostBridge.Report($"share {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new ArgumentNullException(nameof(fullPath));

            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
