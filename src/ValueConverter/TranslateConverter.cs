using System;
using System.Globalization;
using System.Windows.Data;
using Belvatia.MelriRio.Common.Presentation.Translation;

namespace Belvatia.MelriRio.Common.Presentation.ValueConverter
{
    /// <summary>
    /// Gives the translation of the key passed as ConverterParameter; the bound value only triggers it.
    /// </summary>
    public class TranslateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Translate.TranslateString(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
