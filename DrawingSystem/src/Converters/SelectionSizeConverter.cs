/*
 * Binds integer selection sizes to text. An int is shown as its string and any other value as "4".
 * Text that parses as an int is returned as that number, otherwise 4.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DrawingSystem.Converters
{
    public class SelectionSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int) return value.ToString();
            return "4";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (int.TryParse(value.ToString(), out int number))
            {
                return number;
            }
            return 4;
        }
    }
}
