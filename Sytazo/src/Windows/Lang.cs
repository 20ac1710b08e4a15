using System.Windows;

namespace Sytazo.Windows
{
    /// <summary>
    /// Reads language strings from the application's resources.
    /// </summary>
    public static class Lang
    {
        /// <summary>
        /// The string resource under key, formatted with args when there are any; the key itself
        /// when the application holds no such string.
        /// </summary>
        public static string Get(string key, params object[] args)
        {
            var value = Application.Current == null ? null : Application.Current.TryFindResource(key) as string;
            if (value == null)
            {
                return key;
            }
            return args == null || args.Length == 0 ? value : string.Format(value, args);
        }
    }
}
