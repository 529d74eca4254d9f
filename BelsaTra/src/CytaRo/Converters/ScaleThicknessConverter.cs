/*
 * Value converter that multiplies the bound thickness by the parameter, side by side, after
 * turning each into a Thickness through GetThickness. It works one way only; ConvertBack throws
 * NotSupportedException.
 */
using CytaRo.Converters;
using System;
using System.Windows;
using System.Windows.Data;

namespace CytaRo.Converters
{
    /// <summary>
    /// Multiplies a thickness with the specified value. This can help to create relative margins and borders.
    /// </summary>
    public class ScaleThicknessConverter : IValueConverter
    {
        public Object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Thickness t = GetThickness(value);
            Thickness paramThickness = GetThickness(parameter);
            // Example: a value of "10,20" reads as left/right 10 and top/bottom 20. A parameter of
            // "0.5" reads as 0.5 on all sides. The result is 5,10,5,10.
            return new Thickness(t.Left * paramThickness.Left, t.Top * paramThickness.Top, t.Right * paramThickness.Right, t.Bottom * paramThickness.Bottom);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static Thickness GetThickness(object parameter)
        {
            if (parameter is Thickness)
                return (Thickness)parameter;

            // true gives 1 on every side and false gives 0, so a bool parameter switches the
            // value's thickness on or off.
            if (parameter is Boolean)
                return new Thickness((bool)parameter ? 1 : 0);

            try
            {
                // Other inputs go through their string form in the invariant culture, so "2" gives
                // 2 on every side and "1,2,3,4" sets all four sides.
                return (Thickness)new ThicknessConverter().ConvertFromInvariantString(parameter?.ToString());
            }
            catch (Exception)
            {
                // Anything the converter cannot parse gives a zero thickness, so the product
                // collapses to zero instead of raising an exception.
                return new Thickness();
            }
        }
    }
}
