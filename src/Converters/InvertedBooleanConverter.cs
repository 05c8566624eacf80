/*
 * Negates a bool for one-way bindings; ConvertBack throws, and Convert's cast needs value to be a
 * boxed bool.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CysaVik.Converters
{
    public class InvertedBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
