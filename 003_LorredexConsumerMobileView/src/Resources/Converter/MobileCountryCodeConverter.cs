/*
 * Two-way converter: a plus sign is added for display and removed again when the text goes back to
 * the source.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Shows a country code with its leading plus sign.
    /// </summary>
    public class MobileCountryCodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string code = value?.ToString();
            if (string.IsNullOrEmpty(code))
            {
                // Null or empty passes through unchanged.
                return code;
            }

            // "298" becomes "+298", while "+298" stays as it is, so a second plus is never added.
            return code.StartsWith("+") ? code : "+" + code;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TrimStart removes every leading plus, so "++298" goes back as "298".
            return value?.ToString()?.TrimStart('+');
        }
    }
}
