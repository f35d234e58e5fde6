using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// True when the text is a phone number; nothing entered counts as not valid.
    /// </summary>
    public class IsPhoneNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ValidationHelper.ValidatePhoneNumber(value) == true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
