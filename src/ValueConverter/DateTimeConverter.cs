/*
 * Shows stored times in local time and turns edits back into UTC. Convert makes a UTC DateTime
 * local and, for a string target, formats it as short time then short date. ConvertBack accepts a
 * DateTime, a parseable string, an OLE Automation double or a file-time long, treats it as local
 * and returns UTC. Used as a markup extension, it hands out one shared instance; any other value
 * or target type throws ArgumentException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Belvatia.MelriRio.Common.Presentation.ValueConverter
{
    [ValueConversion(typeof(System.DateTime), typeof(System.DateTime))]
    public class DateTimeConverter : System.Windows.Markup.MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Created on the first ProvideValue and reused by every later one.
        /// </summary>
        private static DateTimeConverter converter;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Local and Unspecified values come back unchanged.
            if (value is DateTime && targetType == typeof(DateTime))
            {
                return ConvertToLocal((DateTime)value);
            }
            else if (value is DateTime && targetType == typeof(String))
            {
                var localTime = ConvertToLocal((DateTime)value);
                return localTime == null ? null : FormatDateTime(localTime.Value);
            }

            throw new ArgumentException("Use DateTimeConverter only for DateTime objects.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(DateTime))
            {
                // value must not be null, as its type is read before any check.
                Type valueType = value.GetType();

                if (valueType == typeof(DateTime))
                {
                    var dateTime = (DateTime)value;
                    // An edited value of Unspecified kind is local time too, as the parsed ones
                    // below; Utc values pass through.
                    if (dateTime.Kind == DateTimeKind.Unspecified)
                    {
                        dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
                    }
                    return ConvertToUtc(dateTime);
                }
                else if (valueType == typeof(String))
                {
                    // Parsed with the thread's current culture, not the culture argument, then
                    // taken as local.
                    var dateTime = DateTime.Parse(value.ToString());
                    dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
                    return ConvertToUtc(dateTime);
                }
                else if (valueType == typeof(Double))
                {
                    var dateTime = DateTime.FromOADate((Double)value);
                    dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
                    return ConvertToUtc(dateTime);
                }
                else if (valueType == typeof(Int64))
                {
                    // FromFileTime already gives local time; the kind is set to Local all the
                    // same.
                    var dateTime = DateTime.FromFileTime((Int64)value);
                    dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
                    return ConvertToUtc(dateTime);
                }
            }

            throw new ArgumentException("Use DateTimeConverter only for DateTime objects.");
        }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            if (converter == null)
            {
                converter = new DateTimeConverter();
            }

            return converter;
        }

        /// <summary>
        /// Only Local values are shifted; Utc and Unspecified ones are returned as given, and null
        /// stays null.
        /// </summary>
        public static DateTime? ConvertToUtc(DateTime? dateTime)
        {
            if (dateTime == null)
            {
                return null;
            }

            if (dateTime.Value.Kind == DateTimeKind.Local)
            {
                dateTime = dateTime.Value.ToUniversalTime();
            }
            return dateTime;
        }

        /// <summary>
        /// Mirror of ConvertToUtc: only Utc values are shifted to local.
        /// </summary>
        public static DateTime? ConvertToLocal(DateTime? dateTime)
        {
            if (dateTime == null)
            {
                return null;
            }

            if (dateTime.Value.Kind == DateTimeKind.Utc)
            {
                dateTime = dateTime.Value.ToLocalTime();
            }
            return dateTime;
        }

        public static string FormatDateTime(DateTime dateTime)
        {
            // Both parts use the current culture's short patterns, so a time such as 2:05 PM comes
            // before the short date.
            return String.Format("{0:t} {0:d}", dateTime);
        }
    }
}
