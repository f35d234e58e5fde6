/*
 * One-way converter that reads the value's text as a number and tests whether it is positive.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// True when the number is above zero.
    /// </summary>
    public class GreaterThanZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsed with NumberStyles.Any and the invariant culture, so "0.5" reads as one half.
            // Null or text that does not parse gives false.
            if (value == null || !double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out double number))
            {
                return false;
            }

            // Zero and negative numbers give false.
            return number > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
