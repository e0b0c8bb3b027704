/*
 * Base for multi-binding converters that turn a numeric value and its units into a result. Convert
 * chooses by the number of bound values: two go to SimpleConvert and three to AdvancedConvert, as
 * long as none is null or DependencyProperty.UnsetValue. Subclasses turn the unit values into
 * IUnit objects through CreateIUnit. Conversion runs one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Belvatia.MelriRio.Common.Presentation.ValueConverter
{
    public abstract class UnitBaseConverter : IMultiValueConverter
    {

        #region public initializer

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
            {
                return null;
            }
            else if (values.Length == 2 && !HasNullValue(values) && !HasUnsetValue(values))
            {
                return SimpleConvert(values);
            }
            else if (values.Length == 3 && !HasNullValue(values) && !HasUnsetValue(values))
            {
                return AdvancedConvert(values);
            }
            else if (targetType == typeof(string))
            {
                return "1 [dummy]";
            }
            else
            {
                return values[0];
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values cannot be turned back into their sources, so bindings that use this converter
            // must be one-way.
            throw new NotSupportedException();
        }

        #endregion

        #region protected/public methods

        public abstract object SimpleConvert(object[] values);
        public abstract object AdvancedConvert(object[] values);

        protected Belvatia.MelriRio.Common.Unit.IUnit CreateIUnit(object unit)
        {
            // A Type is instantiated through its parameterless constructor and then given the
            // application-wide precision and abbreviation settings from UnitSetSingleton. An
            // existing IUnit instance is returned as it is, without those settings, and anything
            // else yields null.
            if (unit is Type)
            {
                Belvatia.MelriRio.Common.Unit.IUnit createdUnit = System.Activator.CreateInstance(unit as Type) as Belvatia.MelriRio.Common.Unit.IUnit;

                return SetIUnitProperties(ref createdUnit);
            }
            else if (unit is Belvatia.MelriRio.Common.Unit.IUnit)
            {
                return (Belvatia.MelriRio.Common.Unit.IUnit)unit;
            }
            else
            {
                return null;
            }
        }
        
        private Belvatia.MelriRio.Common.Unit.IUnit SetIUnitProperties(ref Belvatia.MelriRio.Common.Unit.IUnit unit)
        {
            unit.Precision = Presentation.Unit.UnitSetSingleton.Instance.Precision;
            unit.ShowAbbreviation = Presentation.Unit.UnitSetSingleton.Instance.ShowAbbreviation;
            return unit;
        }

        private bool HasUnsetValue(object[] values)
        {
            foreach (var item in values)
            {
                // UnsetValue is the sentinel WPF passes while a source has no value yet, so it is
                // compared by reference.
                if (item == DependencyProperty.UnsetValue)
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasNullValue(object[] values)
        {
            foreach (var item in values)
            {
                if (item == null)
                {
                    return true;
                }
            }

            return false; 
        }



        #endregion

    }
}
