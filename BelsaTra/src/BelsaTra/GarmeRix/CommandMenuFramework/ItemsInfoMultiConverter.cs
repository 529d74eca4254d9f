/*
 * Formats an item-count text for a multi-binding: the second bound value is the format string, and
 * the first fills its placeholder; conversion only goes one way.
 */
namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class ItemsInfoMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other number of values, or a non-string format, gives null. With values 5 and
            // "{0} Items" the result is "5 Items".
            if (values.Length == 2 && values[1] is string)
                return String.Format(values[1] as String, values[0]);

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
