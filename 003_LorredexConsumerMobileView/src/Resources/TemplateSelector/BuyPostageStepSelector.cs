/*
 * Turns a feature-section value into one of seven preset views, so a binding can pick which step
 * of the postage-buying flow is shown. The views are set as properties, typically from markup, and
 * Convert returns the stored instance itself, so the same view object comes back each time its
 * section is selected.
 */
using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.TemplateSelector
{
    public class BuyPostageStepSelector : IValueConverter
    {
        public Xamarin.Forms.View Specification { get; set; }
        public Xamarin.Forms.View Basket { get; set; }
        public Xamarin.Forms.View Addresses { get; set;  }
        public Xamarin.Forms.View OrderDetails { get; set;  }
        public Xamarin.Forms.View Payment { get; set; }
        public Xamarin.Forms.View Confirmation { get; set; }
        public Xamarin.Forms.View LoginPrompt { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or a value of any other type becomes null here and falls to the
            // default, which shows Specification.
            switch (value as MetricAppFeatureSection?)
            {
                case MetricAppFeatureSection.Specification:
                    return Specification;
                case MetricAppFeatureSection.Addresses:
                    return Addresses;
                case MetricAppFeatureSection.OrderDetails:
                    return OrderDetails;
                // Two sections map to differently named views: BasketConfirmation shows Basket,
                // and PaymentConfirmation below shows Confirmation.
                case MetricAppFeatureSection.BasketConfirmation:
                    return Basket;
                case MetricAppFeatureSection.Payment:
                    return Payment;
                case MetricAppFeatureSection.PaymentConfirmation:
                    return Confirmation;
                case MetricAppFeatureSection.LoginPrompt:
                    return LoginPrompt;
                default:
                    return Specification;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported; a binding that writes back through this
            // converter throws.
            throw new NotImplementedException();
        }
    }
}
