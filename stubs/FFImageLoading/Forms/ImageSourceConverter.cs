// Stands in for FFImageLoading.Forms.ImageSourceConverter (package not served here): turns FFImageLoading's
// source strings into image sources.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        /// <summary>
        /// "resource://name" gives the embedded resource, "file://" and plain names a file (or drawable),
        /// any other absolute URI a download; null or blank gives null.
        /// </summary>
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;

            var text = value.Trim();
            if (Uri.TryCreate(text, UriKind.Absolute, out Uri uri))
            {
                if (uri.Scheme == "file")
                    return ImageSource.FromFile(uri.LocalPath);

                if (uri.Scheme == "resource")
                    return new EmbeddedResourceImageSource(uri);

                return ImageSource.FromUri(uri);
            }

            return ImageSource.FromFile(text);
        }
    }
}
