using System;
using System.Globalization;
using Xamarin.Forms;

namespace Jalnorio.Converters
{
    /// <summary>
    /// A double? to and from an entry's text. Empty or unreadable text gives null.
    /// </summary>
    public class DoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ((double?)value)?.ToString(culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (double.TryParse(value as string, NumberStyles.Float, culture, out double result))
            {
                return result;
            }
            return null;
        }
    }
}
