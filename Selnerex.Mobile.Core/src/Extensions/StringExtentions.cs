/*
 * String helpers for case-insensitive matching and for parsing dates and booleans. Some helpers
 * throw on bad input and others fall back to a default.
 */
using System;

namespace Selnerex.Mobile.Core.Extensions
{
    public static class StringExtentions
    {
        public static bool DoesContain(this string itemToCheck, string otherItem)
        {
            // The search ignores case and culture, and an empty otherItem always matches at index
            // 0.
            return itemToCheck.IndexOf(otherItem, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }
        public static DateTime ToDate(this string dateString, string dateFormat = null)
        {
            if (string.IsNullOrEmpty(dateFormat) == false)
                return DateTime.ParseExact(dateString, dateFormat, System.Globalization.CultureInfo.InvariantCulture);
            // Without a format, unparseable text gives DateTime.MinValue instead of throwing,
            // whereas ParseExact above throws.
            var sac = DateTime.TryParse(dateString, out var result);
            return result;
        }
        public static DateTime? ToNullableDate(this string dateString)
        {
            if (string.IsNullOrEmpty(dateString) == false)
                return DateTime.Parse(dateString);
            return null;
        }

        public static bool ToBoolean(this string stringBoolean)
        {
            // Null or empty text means false. Any other text must read "true" or "false" in any
            // case, or bool.Parse throws.
            if(string.IsNullOrEmpty(stringBoolean)) return false;
            return bool.Parse(stringBoolean);
        }
    }
}
