/*
 * Turns a right, passed as the converter parameter, into a visibility or a bool by asking the
 * authentication connector whether the logged user holds that right; the bound value itself is not
 * used.
 */
using System;
using System.Globalization;
using Belvatia.MelriRio.Common.Presentation.UserAccess;
using Belvatia.MelriRio.Common.Security.Domains;

namespace Belvatia.MelriRio.Common.Presentation.ValueConverter
{
    using System;
    using System.Windows;

    public class SecurityConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no parameter the result is Collapsed, even when the target type is not
            // Visibility.
            if(parameter==null)
            {
                return Visibility.Collapsed;
            }

            bool hasRight = GuiAuthenticationConnector.Instance.HasRight(parameter);

            // Only a Visibility target gets Visible or Collapsed; any other target type receives
            // the bool itself.
            if (targetType == typeof (Visibility))
            {
                if (hasRight)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }

            return hasRight;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way only; binding back through this converter throws.
            throw new NotImplementedException();
        }      

        #endregion
    }
}
