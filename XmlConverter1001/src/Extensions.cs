using System;

namespace XmlConverter1001
{
    public static class Extensions
    {
        /// <summary>
        /// Makes code page 1253 and ISO-8859-7 available before any type of this library is used.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterCodePages() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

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
