/*
 * Two-way binding converter between decimal and text. Non-decimals show as empty text and
 * non-strings convert back to 0. Parsing uses Convert.ToDecimal with the current culture and
 * throws on text that is not a number.
 */
using System;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class DecimalToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is decimal))
            {
                return "";
            }

            return ((decimal)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string))
            {
                return new decimal(0);
            }

            return System.Convert.ToDecimal((string)value);
        }
    }
}
