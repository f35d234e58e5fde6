/*
 * Selects one of six step views by a plain step number and returns the stored view instance for
 * numbers 1 to 6.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.TemplateSelector
{
    public class StepSelector : IValueConverter
    {
        public Xamarin.Forms.View Step1 { get; set; }
        public Xamarin.Forms.View Step2 { get; set; }
        public Xamarin.Forms.View Step3 { get; set; }
        public Xamarin.Forms.View Step4 { get; set; }
        public Xamarin.Forms.View Step5 { get; set; }
        public Xamarin.Forms.View Step6 { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int matches; null, strings or other numeric types give null and reach
            // the default.
            switch (value as int?)
            {
                case 1:
                    return Step1;
                case 2:
                    return Step2;
                case 3:
                    return Step3;
                case 4:
                    return Step4;
                case 5:
                    return Step5;
                case 6:
                    return Step6;
                // Out-of-range numbers fall back to the first step, so 0 and 7 both show Step1.
                default:
                    return Step1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
