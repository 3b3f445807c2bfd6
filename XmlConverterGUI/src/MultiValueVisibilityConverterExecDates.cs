/*
 * Sets the visibility of the payment-date and execution-time controls: values[0] switches the
 * whole group on, values[1] chooses between one single control set and the paired A and B sets,
 * and values[2] names the control. With the group off, every control is hidden. With it on,
 * dtPicker, cmbHours and cmbMinutes show only in single mode, and their A and B versions show only
 * in multi mode.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace XmlConverterGUI
{
    public class MultiValueVisibilityConverterExecDates : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToBoolean accepts bools and strings such as "True", and turns null into
            // false, which hides the whole group.
            bool allowed = System.Convert.ToBoolean(values[0]);
            bool multiInvocationAllowed = System.Convert.ToBoolean(values[1]);
            string controlType = values[2] as string;

            if (!allowed)
            {
                // Hidden rather than Collapsed, so the controls keep their space in the layout.
                return Visibility.Hidden;
            }
            else
            {
                // For example, with allowed true and multi true, dtPicker is Hidden while
                // dtPickerA and cmbMinutesB are Visible; with multi false each of these flips.
                switch (controlType)
                {
                    // Payment Date Controls
                    case "dtPicker":
                        if (multiInvocationAllowed) { return Visibility.Hidden; }
                        else { return Visibility.Visible; }
                    case "dtPickerA":
                        if (multiInvocationAllowed) { return Visibility.Visible; }
                        else { return Visibility.Hidden; }
                    case "dtPickerB":
                        if (multiInvocationAllowed) { return Visibility.Visible; }
                        else { return Visibility.Hidden; }
                    // Execution Time Controls
                    case "cmbHours":
                        if (multiInvocationAllowed) { return Visibility.Hidden; }
                        else { return Visibility.Visible; }
                    case "cmbHoursA":
                        if (multiInvocationAllowed) { return Visibility.Visible; }
                        else { return Visibility.Hidden; }  
                    case "cmbHoursB":
                        if (multiInvocationAllowed) { return Visibility.Visible; }
                        else { return Visibility.Hidden; }
                    // Execution Time Controls
                    case "cmbMinutes":
                        if (multiInvocationAllowed) { return Visibility.Hidden; }
                        else { return Visibility.Visible; }
                    case "cmbMinutesA":
                        if (multiInvocationAllowed) { return Visibility.Visible; }
                        else { return Visibility.Hidden; }
                    case "cmbMinutesB":
                        if (multiInvocationAllowed) { return Visibility.Visible; }
                        else { return Visibility.Hidden; }
                    default:
                        return false;
                }
            }
      
        }

        public object[] ConvertBack(object values, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
