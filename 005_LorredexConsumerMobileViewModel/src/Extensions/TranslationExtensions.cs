/*
 * Picks the localized name of a translation string, a customs shipment type or a country from the
 * static MainViewModel.Locale. The locale is read on every call, so changing it changes later
 * results without touching these objects. The locale "dk" maps to the DA fields, and any locale
 * not listed falls back to English.
 */
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.Extensions
{
    public static class TranslationExtensions
    {
        /// <summary>
        /// Each of the four listed locales returns its own field; here "gl" returns the GL text.
        /// </summary>
        public static string GetTranslation(this TranslationString translationString)
        {
            string locale = MainViewModel.Locale;
            switch (locale)
            {
                case "en":
                    return translationString.EN;
                case "fo":
                    return translationString.FO;
                case "dk":
                    return translationString.DA;
                case "gl":
                    return translationString.GL;
                default:
                    return translationString.EN;
            }

        }

        /// <summary>
        /// Unlike the translation string, "gl" returns the FO name for shipment types.
        /// </summary>
        public static string GetTranslation(this CustomsShipmentType customsShipmentType)
        {
            string locale = MainViewModel.Locale;
            switch (locale)
            {
                case "en":
                    return customsShipmentType.CustomsShipmentTypeNameEN;
                case "fo":
                    return customsShipmentType.CustomsShipmentTypeNameFO;
                case "dk":
                    return customsShipmentType.CustomsShipmentTypeNameDA;
                case "gl":
                    return customsShipmentType.CustomsShipmentTypeNameFO;
                default:
                    return customsShipmentType.CustomsShipmentTypeNameEN;
            }

        }
        /// <summary>
        /// Uses the same mapping as the shipment type, so "gl" reads CountryNameFO.
        /// </summary>
        public static string GetTranslation(this Country country)
        {
            string locale = MainViewModel.Locale;
            switch (locale)
            {
                case "en":
                    return country.CountryNameEN;
                case "fo":
                    return country.CountryNameFO;
                case "dk":
                    return country.CountryNameDA;
                case "gl":
                    return country.CountryNameFO;
                default:
                    return country.CountryNameEN;
            }

        }
    }
}
