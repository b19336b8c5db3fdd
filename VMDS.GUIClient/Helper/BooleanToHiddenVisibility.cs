/*
 * Converts a binding value to Visibility: text that parses as true gives Visible, and false gives
 * Hidden, which unlike Collapsed keeps the element's layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace VMDS.GUIClient.Helper
{
    public class BooleanToHiddenVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visivility = Visibility.Visible;
            // A null value, or text that is not a boolean, throws here and is swallowed, so the
            // result falls back to Visible.
            try
            {
                var input = bool.Parse(value.ToString());
                if (input)
                {
                    visivility = Visibility.Visible;
                }
                else
                {
                    visivility = Visibility.Hidden;
                }

            }
            catch (Exception)
            {
            }

            return visivility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Passes the value back unchanged; there is no mapping from Visibility to bool.
            return value;
        }
    }
}
