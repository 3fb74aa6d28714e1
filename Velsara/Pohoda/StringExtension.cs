/*
 * Cuts a string to at most maxLength characters and returns an empty string for null or empty
 * input.
 */
using System;

namespace Velsara.Pohoda
{
    public static class StringExtension
    {
        public static string Truncate(this string str, int maxLength)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            return str.Substring(0, Math.Min(str.Length, maxLength));
        }
    }
}
