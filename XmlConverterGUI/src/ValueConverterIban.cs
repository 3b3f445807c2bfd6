/*
 * Chooses the caption of the IBAN field from the file category: the credit categories "1" to "4"
 * get one account label, the debit category "5" another, and null or any other value the plain
 * "IBAN". ConvertBack returns DoNothing, so nothing flows back to the source.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace XmlConverterGUI
{
    public class ValueConverterIban : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) { return "IBAN"; }

            switch (value.ToString())
            {
                /* credits*/
                case "1":
                case "2":
                case "3":
                case "4":
                    return "ΙΒΑΝ Λογ. Χρέωσης";
                /* debits*/
                case "5":
                    return "ΙΒΑΝ Λογ. Πίστωσης";
                default:
                    return "IBAN";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
