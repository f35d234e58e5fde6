/*
 * Inverts a bool in both directions, so a two-way binding can flip its value on the way in and on
 * the way out.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Negates a bool both ways.
    /// </summary>
    public class BoolToggleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boxed true, including null or another type, counts as false
            // and so gives true.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
