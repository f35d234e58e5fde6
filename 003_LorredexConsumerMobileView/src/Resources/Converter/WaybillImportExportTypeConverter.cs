/*
 * Maps an import/export service-type enum value to display text through the shared translation
 * manager; it only converts one way.
 */
using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.Model.Enum.Waybill;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Translated name of a waybill's import/export service type.
    /// </summary>
    public class WaybillImportExportTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, null included, yields null instead of a key.
            if (!(value is ImportExportServiceTypeCombineEnum type))
            {
                return null;
            }

            // The member name is lowercased, so a member AbcDef gives "waybills.abcdef".
            string key = "waybills." + type.ToString().ToLowerInvariant();
            // With no translation manager, or a null translation, the key itself is returned.
            return MainViewModel.TranslationManager?.GetTranslation(key) ?? key;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
