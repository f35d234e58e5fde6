/*
 * One-way converter for image bindings. It drops an optional data-URL header, decodes the base64
 * text once and returns a stream-backed image source.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Turns base64 image data into an image source.
    /// </summary>
    public class Base64ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string data = value as string;
            if (string.IsNullOrEmpty(data))
            {
                // Null or empty data gives no image, and no decoding is attempted.
                return null;
            }

            // A data URL prefix (data:image/png;base64,) is dropped.
            int comma = data.IndexOf(',');
            // Both checks are needed: the header is cut only when the text starts with "data:".
            // For "data:image/png;base64,iVBO..." only "iVBO..." is kept.
            if (data.StartsWith("data:") && comma >= 0)
            {
                data = data.Substring(comma + 1);
            }

            byte[] bytes = System.Convert.FromBase64String(data);
            // Each call of the factory opens a new MemoryStream over the same decoded bytes, so
            // the source can be read more than once.
            return ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
