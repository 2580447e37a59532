// Stand-in for the host's framework (MileLio.Commons.Utils): only what ConciliacionesTC calls.
using System;
using System.Globalization;
using System.Linq;

namespace MileLio.Commons.Utils
{
    public static class StringUtils
    {
        public static bool IsNullOrEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static bool IsNullOrWhiteSpace(string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        public static string TrimOrEmpty(string text)
        {
            return text == null ? string.Empty : text.Trim();
        }

        public static string LastCharacters(string text, int count)
        {
            text = text ?? string.Empty;
            return text.Length <= count ? text : text.Substring(text.Length - count);
        }

        public static string LimitMaxLength(this string text, int maxLength, bool addEllipsis = false)
        {
            if (text == null || text.Length <= maxLength)
                return text;
            return addEllipsis ? text.Substring(0, maxLength - 3) + "..." : text.Substring(0, maxLength);
        }

        public static string FormatString(string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static bool EqualsIgnoreCase(this string text, string other)
        {
            return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EqualsIgnoreCaseTrimmed(this string text, string other)
        {
            return EqualsIgnoreCase(text == null ? null : text.Trim(), other == null ? null : other.Trim());
        }

        public static string RemoveAllWhiteSpace(string text)
        {
            return text == null ? null : new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }

    public static class DateTimeUtil
    {
        public static DateTime ParseDayMonthYear(string text)
        {
            return DateTime.ParseExact(StringUtils.TrimOrEmpty(text), "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
    }
}
