/*
 * One-way converter that passes the raw bound value to ValidationHelper.ValidatePhoneCountryCode.
 */
using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// True when the text is a country code such as +298.
    /// </summary>
    public class IsPhoneCountryCodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no null check here; how null or non-text values are handled is left to the
            // helper, and its result is returned as it is.
            return ValidationHelper.ValidatePhoneCountryCode(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
