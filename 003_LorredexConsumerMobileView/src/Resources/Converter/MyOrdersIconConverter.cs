/*
 * One-way converter that picks an embedded SVG icon path for an order. The bound value may be a
 * ServiceType itself or any object with a ServiceType property, which is read by reflection.
 */
using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.Model.Enum;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Icon of an order, by its service type.
    /// </summary>
    public class MyOrdersIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed ServiceType matches here directly; any other value leaves null.
            ServiceType? serviceType = value as ServiceType?;
            if (serviceType == null && value != null)
            {
                // Reflection fallback for a whole order object. A missing property, or one of
                // another type, leaves serviceType null.
                serviceType = value.GetType().GetProperty("ServiceType")?.GetValue(value) as ServiceType?;
            }

            switch (serviceType)
            {
                case ServiceType.BuyPostage:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.postage_order_60.svg";
                case ServiceType.Customs:
                case ServiceType.CustomsWebPay:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.customs_invoice_60.svg";
                // Null and every service type not listed above get the domestic transport icon.
                default:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.notifications.domestic_transport_order_60.svg";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
