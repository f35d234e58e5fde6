// Stands in for FFImageLoading.Forms.CachedImage (package not served here): an Image whose Source takes
// FFImageLoading's strings in XAML ("resource://…" for an embedded resource, a URL, a file or drawable
// name). The value is handed on to Image.Source, so whatever shows an Image shows this one.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static new readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), default(ImageSource),
            coerceValue: CoerceImageSource, propertyChanged: OnSourcePropertyChanged);

        [TypeConverter(typeof(ImageSourceConverter))]
        public new ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// A bound string arrives as Xamarin.Forms' own UriImageSource or FileImageSource; a
        /// "resource://" one is turned into the embedded resource it names.
        /// </summary>
        static object CoerceImageSource(BindableObject bindable, object newValue)
        {
            if (newValue is UriImageSource uriImageSource && uriImageSource.Uri?.Scheme == "resource")
                return new EmbeddedResourceImageSource(uriImageSource.Uri);

            if (newValue is FileImageSource fileImageSource && fileImageSource.File?.StartsWith("resource://", StringComparison.OrdinalIgnoreCase) == true)
                return new EmbeddedResourceImageSource(new Uri(fileImageSource.File));

            return newValue;
        }

        static void OnSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            bindable.SetValue(Image.SourceProperty, newValue);
        }
    }
}
