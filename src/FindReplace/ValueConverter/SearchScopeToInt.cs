/*
 * Converts the find-and-replace search scope enum to an integer and back for WPF data binding,
 * with a plain cast in each direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belvatia.MelriRio.Common.Presentation.FindReplace.ValueConverter
{
    public class SearchScopeToInt: IValueConverter
    {
        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both methods are implemented explicitly, so a binding reaches them only through
            // IValueConverter.
            return (int)value;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            return (FindReplaceViewModel.SearchScope)value;
        }

        #endregion

    }
}
