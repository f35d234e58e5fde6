/*
 * One-way converter that wraps a bound HTML string in an HtmlWebViewSource for a WebView.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Wraps HTML text as a web view source.
    /// </summary>
    public class HTMLConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-string value becomes an empty page, so the source is never null.
            return new HtmlWebViewSource { Html = value as string ?? string.Empty };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
