/*
 * Turns a bound value into true or false, depending on whether its trimmed text is a six-digit
 * number; it only converts one way.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// True when the text is a VTAL number: exactly six digits.
    /// </summary>
    public class VTALValidationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value?.ToString()?.Trim();
            // NumberStyles.None rejects signs, spaces and separators, so "-12345" fails despite
            // having six characters, while " 012345 " passes after the trim; null gives false.
            return text != null && text.Length == 6 && int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out _);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
