using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// An icon path is either a web address or the dotted name of an embedded icon under assets.icons.
    /// </summary>
    public class IconPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = value as string;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            if (path.StartsWith("http") || path.StartsWith("resource://"))
            {
                return path;
            }

            return "resource://Lorredex.Consumer.Mobile.View.assets.icons." + path;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
