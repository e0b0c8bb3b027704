namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.Converter
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    using Belvatia.MelriRio.Common.Contract.Ems.Item;

    /// <summary>
    /// Brushes depend only on the quality value; parameter and culture are ignored.
    /// </summary>
    [ValueConversion(typeof(EmsItemDataQualityType), typeof(SolidColorBrush))]
    public class QualityToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Konvertiert einen Qualitätstyp in eine Farbe.
        /// </summary>
        /// <param name="value">Verwendeter Qualitätstyp.</param>
        /// <param name="targetType">Typ in den konvertiert werden soll. Hier: SolidColorBrush</param>
        /// <param name="parameter">Konvertierungsparameter - wird hier nicht genutzt.</param>
        /// <param name="culture">Kulturinformationen - werden hier nicht genutzt.</param>
        /// <returns>Gibt die entsprechende Farbe zurück. Im Fehlerfall Transparent.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is EmsItemDataQualityType)
            {
                EmsItemDataQualityType qualityType = (EmsItemDataQualityType)value;
                // Any value not listed falls through to Transparent.
                switch (qualityType)
                {
                    // rot
                    case EmsItemDataQualityType.Bad:
                    case EmsItemDataQualityType.BadConfigurationError:
                    case EmsItemDataQualityType.BadNotConnected:
                    case EmsItemDataQualityType.BadDeviceFailure:
                    case EmsItemDataQualityType.BadSensorFailure:
                    case EmsItemDataQualityType.BadCommFailure:
                    case EmsItemDataQualityType.BadOutOfService:
                        return new SolidColorBrush(Colors.Red);

                    // gelb
                    case EmsItemDataQualityType.BadLastKnownValue:
                    case EmsItemDataQualityType.BadWaitingForInitialData:
                    case EmsItemDataQualityType.Uncertain:
                    case EmsItemDataQualityType.UncertainLastUsableValue:
                    case EmsItemDataQualityType.UncertainSensorNotAccurate:
                    case EmsItemDataQualityType.UncertainEUExceeded:
                    case EmsItemDataQualityType.UncertainSubNormal:
                    case EmsItemDataQualityType.GoodLocalOverride:
                    case EmsItemDataQualityType.Unknown:
                        return new SolidColorBrush(Colors.Yellow);

                    // grün
                    case EmsItemDataQualityType.Good:
                        return new SolidColorBrush(Colors.Green);

                    default:
                        return new SolidColorBrush(Colors.Transparent);
                }
            }
            
            // Input that is not a quality type, including null, also gives Transparent.
            return new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Rückkonvertierung wird nicht unterstützt.
        /// </summary>
        /// <param name="value">Zu konvertierender Wert.</param>
        /// <param name="targetType">Typ in den konvertiert werden soll. Hier: EmsItemDataQualityType</param>
        /// <param name="parameter">Konvertierungsparameter - wird hier nicht genutzt.</param>
        /// <param name="culture">Kulturinformationen - werden hier nicht genutzt.</param>
        /// <returns>Kein Rückgabewert.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only. A binding that writes back through this converter
            // throws here.
            throw new NotSupportedException();
        }
    }
}
