/*
 * Converts a bool binding value to 1 or 0, one way only, because ConvertBack always throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belvatia.MelriRio.Common.Presentation.FindReplace.ValueConverter
{
    public class BoolToInt : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if value is null or is not a bool.
            return ((bool)value) ? 1 : 0;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
