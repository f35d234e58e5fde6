/*
 * Picks an embedded SVG icon path for a waybill by looking for "sea" or "air" in its shipment-type
 * text; it only converts one way.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Icon of a waybill, by its shipment type (sea, air, else domestic transport).
    /// </summary>
    public class WaybillIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null becomes empty text, so it falls through to the domestic icon instead of
            // throwing.
            string shipmentType = value?.ToString() ?? string.Empty;
            // Case is ignored, and the sea test runs first, so text containing both "sea" and
            // "air" gets the sea icon.
            if (shipmentType.IndexOf("sea", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.sea_freight_order_60.svg";
            }

            if (shipmentType.IndexOf("air", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.air_freight_order_60.svg";
            }

            // Any text matching neither, empty text included, gets this icon.
            return "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.domestic_transport_order_60.svg";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
