/*
 * One-way converter that maps a customs reason id to a translation key and looks the key up in the
 * shared translation manager.
 */
using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.Model.Enum.Customs;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Translated reason of a customs notification, from its reason type id.
    /// </summary>
    public class CustomsNotificationReasonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value counts as Other. Any other value is converted to an int and cast, and
            // an id with no matching enum member still gets through the cast and falls to the
            // default key.
            CustomsNotificationReason reason = value == null ? CustomsNotificationReason.Other : (CustomsNotificationReason)System.Convert.ToInt32(value);
            string key;
            switch (reason)
            {
                case CustomsNotificationReason.PaymentRequired:
                    key = "my_activity.notifications.customs_payment_required";
                    break;
                case CustomsNotificationReason.DocumentRequired:
                    key = "my_activity.notifications.customs_document_required";
                    break;
                // Every reason except the two named above, Other included, shares this key.
                default:
                    key = "my_activity.notifications.customs_other";
                    break;
            }

            // If no translation manager is set, or it returns null, the raw key is shown.
            return MainViewModel.TranslationManager?.GetTranslation(key) ?? key;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
