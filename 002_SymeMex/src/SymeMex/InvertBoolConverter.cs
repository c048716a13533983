/*
 * Negates a bound boolean both ways, so a binding shows the opposite of a bool property.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace SymeMex
{
    /// <summary>
    /// Inverts the state of a boolean Convert (binding).
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InvertBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value makes the unboxing cast throw.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation is its own inverse, so converting back reuses Convert.
            return Convert(value, targetType, parameter, culture);
        }

        #endregion
    }
}
