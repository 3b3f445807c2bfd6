/*
 * Maps a file-category string to a checkbox-style bool for WPF bindings and back: "1" becomes
 * true, "2" becomes false, and null or any other value leaves the target untouched through
 * Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace XmlConverterGUI
{
    public class FileCategory_StringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) { return Binding.DoNothing; }

            switch (value.ToString().ToLower())
            {
                case "1":
                    return true;
                case "2":
                    return false;
                default:
                    return Binding.DoNothing;
            }
        }

        /// <summary>
        /// A bool true returns "1" and false returns "2", the only two categories this converter
        /// carries in both directions.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                if ((bool)value) { return "1"; }

                return "2";
            }
            else
            {
                return false;
            }
        }
    }
}
