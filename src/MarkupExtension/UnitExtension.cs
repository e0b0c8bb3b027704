/*
 * Builds one MultiBinding from a value, its unit and an optional target unit, and hands it to XAML
 * as the result of this markup extension. Each non-default constructor picks the converter first,
 * then adds child bindings in a fixed order: value, unit, then target unit. Plain objects are
 * wrapped as one-way bindings with that object as Source, while unit types and IUnit instances are
 * turned into unit bindings by UnitSetSingleton. ProvideValue only forwards to the MultiBinding.
 */
using System.Windows.Data;
using Belvatia.MelriRio.Common.Presentation.ValueConverter;
using Belvatia.MelriRio.Common.Unit;
using Belvatia.MelriRio.Common.Presentation.Unit;
using System;

namespace Belvatia.MelriRio.Common.Presentation.MarkupExtension
{
    /// <summary>
    /// The MultiBinding converter gets the child values as an array in the order they were added,
    /// so the order of the Add calls is part of the converter's input.
    /// </summary>
    public class UnitExtension : System.Windows.Markup.MarkupExtension
    {
        #region Members
        private MultiBinding multiBinding;
        #endregion

        #region constructors
        /// <summary>
        /// Creates a Multi-Binding expession from the given ConversionPhysics.
        /// Can be used to bound a URConversionObject to a TextBlock, or TextBox.
        /// </summary>
        public UnitExtension()
        {
            // The parameterless constructor leaves the MultiBinding with no converter and no child
            // bindings.
            multiBinding = new MultiBinding();
        }

        public UnitExtension(object value, object unit) : this(value, unit, false)
        {
            
        }

        /// <param name="value">Value which shall be converted, can be <see cref="BindingBase">BindingBase</see></param>
        /// <param name="unit">Current unit of the value, can be <see cref="BindingBase">BindingBase</see> or an <see cref="IUnit">IUnit</see></param>
        /// <param name="usePureConvert"></param>
        public UnitExtension(object value, object unit, bool usePureConvert) : this()
        {
            CreateConverter(usePureConvert);
            multiBinding.Bindings.Add(CreateValueBinding(value));
            multiBinding.Bindings.Add(CreateUnitBinding(unit));
        }

        public UnitExtension(object value, object unit, object targetUnit)
            : this(value, unit, targetUnit, false)
        {
            
        }

        public UnitExtension(object value, object unit, object targetUnit, bool usePureConvert) : this()
        {
            CreateConverter(usePureConvert);
            multiBinding.Bindings.Add(CreateValueBinding(value));
            multiBinding.Bindings.Add(CreateUnitBinding(unit));
            multiBinding.Bindings.Add(CreateUnitBinding(targetUnit));
        }
        #endregion

        #region public methods
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return multiBinding.ProvideValue(serviceProvider);
        }
        #endregion

        #region private methods

        /// <summary>
        /// A value that is already a binding is used as it is; anything else becomes a constant
        /// OneWay binding with the value as its Source.
        /// </summary>
        private BindingBase CreateValueBinding(object value)
        {
            if (!(value is BindingBase))
            {
                return new Binding { Mode = BindingMode.OneWay, Source = value };
            }
            else
            {
                return value as BindingBase;
            }
        }

        private BindingBase CreateUnitBinding(object unit)
        {
            // A UnitType is checked before IUnit, and both lead to
            // UnitSetSingleton.CreateUnitBinding with a UnitType (an IUnit through its Type).
            if ((unit is BindingBase))
            { 
                return unit as BindingBase;
            }
            else if (unit is UnitType)
            {
                return CreateBindingFromUnitType((UnitType)unit);
            }
            else if (unit is IUnit)
            {
                return CreateBindingFromUnitType((IUnit)unit);
            }
            else
            {
                // Any other object, such as a string, becomes a constant OneWay source binding.
                return new Binding {Mode = BindingMode.OneWay, Source = unit};
            }
        }

        private BindingBase CreateBindingFromUnitType(UnitType unitType)
        {
            return UnitSetSingleton.CreateUnitBinding(unitType);
        }

        private BindingBase CreateBindingFromUnitType(IUnit unit)
        {
            return UnitSetSingleton.CreateUnitBinding(unit.Type);
        }

        private void CreateConverter(bool usePureConverter)
        {
            // The flag only chooses which converter class is set on the MultiBinding.
            if (usePureConverter)
            {
                multiBinding.Converter = new PureUnitConverter();
            }
            else
            {
                multiBinding.Converter = new UnitConverter();
            }
            
        }
        #endregion
    }
}
