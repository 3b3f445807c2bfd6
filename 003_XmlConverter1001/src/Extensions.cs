using System;

namespace XmlConverter1001
{
    public static class Extensions
    {
        /// <summary>
        /// Returns the last length characters, or the whole string if it is shorter. Null or empty
        /// input gives "".
        /// </summary>
        public static string Right(this string value, int length)
        {
            if (String.IsNullOrEmpty(value))
                return string.Empty;

            return value.Length <= length ? value : value.Substring(value.Length - length);
        }
    }
}
