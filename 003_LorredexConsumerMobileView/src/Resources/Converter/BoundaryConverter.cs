/*
 * One-way converter that compares the bound number with the boundary passed as ConverterParameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// True when the number is less than the number given as ConverterParameter.
    /// </summary>
    public class BoundaryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing value or a missing boundary gives false.
            if (value == null || parameter == null)
            {
                return false;
            }

            // Both sides are read with the invariant culture. Value 2 with parameter "3" gives
            // true; 3 with "3" gives false, because the comparison is strict.
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) < System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
