/*
 * Formats an int array as a version string prefixed by preText.
 */
using System;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class ToVersionConverter : IValueConverter
    {
        public ToVersionConverter() : this("") { }

        private string preText = "";
        public ToVersionConverter(string preText)
        {
            this.preText = preText;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is int[]))
            {
                Log.ToConsole(LogMsgType.Warning, "Norremex.Converters.ToVersionConverter: Error values type");
                return "N/A";
            }
            int[] data = (int[])value;

            // Only the first two entries are shown, e.g. {1, 2, 16} with prefix "v" gives "v1.2";
            // an array shorter than two entries throws.
            return preText + data[0] + "." + data[1];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string))
            {
                // Converting back only reports 1 for any string and 0 otherwise.
                return 0x0;
            }

            return 0x1;
        }
    }
}
