using System;
using System.Globalization;
using System.Windows.Data;

namespace CyriDex.Utils.Converters
{
    /// <summary>
    /// Converts null to the value given at construction and anything else to its opposite.
    /// </summary>
    public class NullToBooleanConverter : IValueConverter
    {
        private readonly bool _nullValue;

        public NullToBooleanConverter(bool nullValue)
        {
            _nullValue = nullValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? _nullValue : !_nullValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
