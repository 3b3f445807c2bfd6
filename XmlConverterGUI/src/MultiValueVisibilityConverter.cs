/*
 * Decides whether a control is active for the chosen file category: values[0] is the category
 * string and values[1] a control name. The result is a bool, or Binding.DoNothing for an unknown
 * category. Conversion only runs one way, because ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace XmlConverterGUI
{
    public class MultiValueVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string inputs become null through as, and a null category falls to the default
            // branch.
            string fileCategory = values[0] as string;
            string controlType = values[1] as string;

            switch (fileCategory)
            {
                // office pays
                case "0":
                case "1":
                    // Categories 0 and 1 enable every control except the Obmelors checkbox.
                    if (controlType == "chkIgnoreObmelorsFormat") { return false; }
                    return true;
                // ethno
                case "2":
                    // Category 2 enables only the address box and the Obmelors checkbox.
                    if (controlType == "txtAddress" || controlType == "chkIgnoreObmelorsFormat") { return true; }
                    return false;
                // IBAN/Refunds
                case "3":
                case "4":
                case "5":
                    // For categories "3" to "5" only the country, IBAN and name boxes return true,
                    // the same fields btnConvert_Click requires for them.
                    if (controlType == "txtCountryCode") { return true; }
                    else if (controlType == "txtIBAN") { return true; }
                    else if (controlType == "txtFirstLastName") { return true; }
                    return false;
                default:
                    // No change
                    return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object values, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
