/*
 * Maps a feature-section value to one of six numbered step views, so a bound view can switch
 * between the steps of the send-and-receive flow.
 */
using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.TemplateSelector
{
    public class SendReceiveStepSelector : IValueConverter
    {
        public Xamarin.Forms.View Step1 { get; set; }
        public Xamarin.Forms.View Step2 { get; set; }
        public Xamarin.Forms.View Step3 { get; set; }
        public Xamarin.Forms.View Step4 { get; set; }
        public Xamarin.Forms.View Step5 { get; set; }
        public Xamarin.Forms.View Step6 { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as MetricAppFeatureSection?)
            {
                // Addresses comes first as Step1 and Specification second, the reverse of their
                // order in the postage-buying converter.
                case MetricAppFeatureSection.Addresses:
                    return Step1;
                case MetricAppFeatureSection.Specification:
                    return Step2;
                case MetricAppFeatureSection.OrderDetails:
                    return Step3;
                case MetricAppFeatureSection.BasketConfirmation:
                    return Step4;
                case MetricAppFeatureSection.Payment:
                    return Step5;
                case MetricAppFeatureSection.PaymentConfirmation:
                    return Step6;
                // Unmapped sections such as LoginPrompt, and null or non-section values, all fall
                // back to Step1.
                default:
                    return Step1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Back-conversion is not supported, so bindings using this converter must stay
            // one-way.
            throw new NotImplementedException();
        }
    }
}
