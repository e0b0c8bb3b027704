/*
 * Maps an item's data-quality flags to a brush for WPF bindings: light gray when the
 * local-override flags are set, orange otherwise, with a lossy way back.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Belvatia.MelriRio.Common.Contract.Ems.Item;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.ValueConverter {

  public class DataQualityToColorConverter : IValueConverter {

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

      try {
        var quality = (EmsItemDataQualityType)value;

        // All bits of GoodLocalOverride must be set, so a value with those bits plus other flags
        // is still light gray.
        if ((quality & EmsItemDataQualityType.GoodLocalOverride)
          == EmsItemDataQualityType.GoodLocalOverride) {

          return Brushes.LightGray;

        } else {
          return Brushes.Orange;
        }

      } catch (Exception) {
        // A null or non-enum value fails the cast and yields null instead of throwing.
        return null;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

      try {
        EmsItemDataQualityType dataQuality;
        var brush = (Brush)value;

        // This is a reference comparison, so any other brush, orange included, maps to Unknown and
        // the original quality is not restored.
        if (brush == Brushes.LightGray) {
          dataQuality = EmsItemDataQualityType.GoodLocalOverride;
        } else {
          dataQuality = EmsItemDataQualityType.Unknown;
        }

        return dataQuality;

      } catch (Exception) {
        return null;
      }
    }
  }
}
