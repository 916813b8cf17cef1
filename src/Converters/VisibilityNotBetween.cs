/*
 * Multi-binding converter that shows an element only when values[0] lies outside [values[1],
 * values[2]]. A value below or above the range gives Visible, a value on or between the bounds
 * gives Hidden, and any non-double input gives Collapsed.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Norremex.Converters
{
    public class VisibilityNotBetween : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(values[0] is double & values[1] is double & values[2] is double))
            {
                return Visibility.Collapsed;
            }
            
            return ((double)values[0] < (double)values[1] || (double)values[0] > (double)values[2]) ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { 0.0, 0.0, 0.0 };
        }
    }
}
