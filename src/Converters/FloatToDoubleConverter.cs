using System;
using System.Windows.Data;

namespace Norremex.Converters
{
    /// <summary>
    /// Shows a float source on a double target, such as a slider's Value, and writes it back.
    /// </summary>
    public class FloatToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)(float)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (float)(double)value;
        }
    }
}
