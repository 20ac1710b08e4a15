using System;

namespace CyriDex.Utils
{
    public static class StringMethods
    {
        /// <summary>
        /// Shortens str to finalLength characters, keeping its last endLength characters behind
        /// "...". Example: length 30, tolerance 20, end 5, final 15 gives 7 chars + "..." + 5
        /// chars.
        /// </summary>
        public static String ToUserFriendlyString(this String str, int toleranceLength, int endLength, int finalLength)
        {
            var result = str;
            // Input that fails these checks comes back unchanged. finalLength - endLength must be
            // at least 3, or Substring throws.
            if (!String.IsNullOrEmpty(str) && str.Length > toleranceLength
                && endLength < toleranceLength && finalLength <= toleranceLength)
            {
                const String ellipsis = "...";
                var end = str.Substring(str.Length - endLength, endLength);
                var start = str.Substring(0, finalLength - endLength - ellipsis.Length);
                result = string.Format("{0}{1}{2}", start, ellipsis, end);
            }
            return result;
        }
    }
}
