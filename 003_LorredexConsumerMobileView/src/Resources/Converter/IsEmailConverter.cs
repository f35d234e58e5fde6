/*
 * One-way converter for validation bindings that hands the value to
 * ValidationHelper.ValidateEmail.
 */
using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// True when the text is an e-mail address.
    /// </summary>
    public class IsEmailConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives false at once, and the helper is not called.
            return value != null && ValidationHelper.ValidateEmail(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
