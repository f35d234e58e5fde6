using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// The bound value is the Locale, so a change of language re-runs the conversion; the translation key travels as the ConverterParameter. Without a parameter the value itself is the key, or a TranslationString shown in the current language.
    /// </summary>
    public class TranslationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null && value is TranslationString translation)
                return translation.GetTranslation();
            string key = parameter as string ?? value as string;
            if (string.IsNullOrEmpty(key) || MainViewModel.TranslationManager == null)
            {
                return key;
            }

            return MainViewModel.TranslationManager.GetTranslation(key);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
