using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Belvatia.MelriRio.Common.Presentation.ValueConverter
{
    /// <summary>
    /// Converts bool values to its <see cref="System.Windows.Visibility"/> representation.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityConverter : System.Windows.Markup.MarkupExtension, IValueConverter
    {
        /// <summary>
        /// One shared instance is handed out for every XAML use; the converter holds no state.
        /// </summary>
        private static BoolToVisibilityConverter converter;

        /// <summary>
        /// Converts ta boolean value into a <see cref="Visibility.Collapsed"/> or
        /// <see cref="Visibility.Visible"/> based on whether or not the value is set to false or true.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The target type must be exactly Visibility, so a target declared as object is
            // rejected.
            if (targetType != typeof(Visibility))
            {
                throw new ArgumentException(string.Format("BoolToVisibilityConverter can not convert to type: {0}. " +
                                                          "Wrong targetType, it has to be Visibility type.", targetType));
            }

            // Any value that is not a bool is rejected. False gives Collapsed and true gives
            // Visible; Hidden is never produced.
            var boolValue = (value as bool?);
            if (!boolValue.HasValue)
            {
                throw new ArgumentException("BoolToVisibilityConverter can not convert from value type: " +
                                            (value == null ? "null" : value.GetType().ToString()) + ". " +
                                            "Wrong value type, it has to be bool type.");
            }

            return boolValue == false ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Converts a value into a boolean value. Will return false if the value
        /// equals <see cref="Visibility.Collapsed"/> or <see cref="Visibility.Hidden"/>.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The target type must be exactly bool, so a nullable bool target is rejected.
            if (targetType != typeof(bool))
            {
                throw new ArgumentException(string.Format("BoolToVisibilityConverter can not convert back to type: {0}" +
                                                          ". Wrong targetType, it has to be bool type.",
                                                          targetType));
            }

            var visibility = value as Visibility?;
            if (!visibility.HasValue)
            {
                throw new ArgumentException(string.Format(
                    "BoolToVisibilityConverter can not convert back from value type: " +
                    "{0}. Wrong value type, it has to be Visibility type.", value.GetType()));
            }

            // Hidden and Collapsed both give false, so Hidden round-trips as Collapsed.
            return visibility == Visibility.Collapsed || visibility == Visibility.Hidden ? false : true;
        }

        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value
        /// of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Created on first use and then reused, which lets XAML write the converter inline
            // without declaring a resource.
            if (converter == null)
            {
                converter = new BoolToVisibilityConverter();
            }

            return converter;
        }
    }
}
