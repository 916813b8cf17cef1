/*
 * Maps a bound value to one of two fixed objects: Convert returns TrueReturn when the
 * constructor's Value equals the incoming value, and FalseReturn otherwise. The parameter and
 * culture arguments are ignored.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;

namespace Norremex.Converters
{
    public class TransformConverter : IValueConverter
    {
        private Object Value;
        private Object TrueReturn;
        private Object FalseReturn;

        public TransformConverter(Object Value, Object TrueReturn, Object FalseReturn)
        {
            this.Value = Value;
            this.TrueReturn = TrueReturn;
            this.FalseReturn = FalseReturn;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Equals is called on the stored Value, so an incoming null simply compares unequal,
            // while a boxed 1 and 1.0 differ because their types differ.
            if (Value.Equals(value))
            {
                return TrueReturn;
            }
            else
            {
                return FalseReturn;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
