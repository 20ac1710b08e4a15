/*
 * Shares two converter instances, one NullToBooleanConverter constructed with false and one with
 * true.
 */
using System.Windows;
using System.Windows.Data;

namespace CyriDex.Utils.Converters
{
    public static class NullToBooleanConverters
    {
        public static IValueConverter NullToFalseConverter = new NullToBooleanConverter(false);
        public static IValueConverter NullToTrueConverter = new NullToBooleanConverter(true);
    }
}
