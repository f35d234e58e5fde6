using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Shows a number; with ConverterParameter true always with two decimals (12.50), else with the decimals it has (12, 0.0018). Text typed back is read as a decimal.
    /// </summary>
    public class DecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            decimal number = System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            bool fixedDecimals = parameter != null && bool.TryParse(parameter.ToString(), out bool b) && b;
            return number.ToString(fixedDecimals ? "0.00" : "0.############################", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            return decimal.TryParse(text.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal number) ? number : (decimal?)null;
        }
    }
}
