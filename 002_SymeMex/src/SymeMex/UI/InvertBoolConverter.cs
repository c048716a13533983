/*
 * Value converter that negates a boolean in both binding directions, letting a view bind to the
 * opposite of a bool.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
namespace SymeMex.UI
{
	public class InvertBoolConverter:IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The unchecked cast throws for null or non-bool values.
			return !(bool)value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return !(bool)value;
		}
	}
}
