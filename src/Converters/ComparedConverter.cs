/*
 * Binding converter that returns a bool saying whether a numeric value lies in an inclusive range,
 * inverted when isTrue is false. The two shorter constructors leave one bound open at the int
 * limit.
 */
using System;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class ComparedConverter : IValueConverter
    {
        private int minValue;
        private bool isTrue;
        private int maxValue;

        public ComparedConverter(int minValue, bool isTrue) : this(minValue, isTrue, int.MaxValue) { }
        public ComparedConverter(bool isTrue, int maxValue) : this(int.MinValue, isTrue, maxValue) { }

        public ComparedConverter(int minValue, bool isTrue, int maxValue)
        {
            this.minValue = minValue;
            this.isTrue = isTrue;
            this.maxValue = maxValue;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            float input = 0;
            
            if (value is int)
            {
                input = (int)value;
            }
            else if (value is float)
            {
                input = (float)value;
            }
            else
            {
                // Any other type, including null or double, gives the same answer as an
                // out-of-range value.
                Log.ToConsole(LogMsgType.Error, "Norremex.Converters.ComparedConverter: Error values type");
                return !isTrue;
            }

            // In range gives isTrue and out of range gives !isTrue: with isTrue true, false ^ true
            // is true; with isTrue false, true ^ true is false.
            return !isTrue ^ (input >= minValue & input <= maxValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0x0;
        }
    }
}
