/*
 * Converter that parses values[0] as a double and applies PureConvert of the unit built from
 * values[1]; the advanced form also passes a target unit built from values[2].
 */
namespace Belvatia.MelriRio.Common.Presentation.ValueConverter
{
    using System.Windows;

    using Belvatia.MelriRio.Common.Unit;

    public class PureUnitConverter : UnitBaseConverter
    {
        #region Public Methods and Operators

        public override object SimpleConvert(object[] values)
        {
            
            // double.Parse reads the value's text in the current culture and throws on text it
            // cannot parse.
            double inputValue = double.Parse(values[0].ToString());
            IUnit inputUnit = this.CreateIUnit(values[1]);

            return inputUnit.PureConvert(inputValue);
        }

        public override object AdvancedConvert(object[] values)
        {
            double inputValue = double.Parse(values[0].ToString());
            IUnit inputUnit = this.CreateIUnit(values[1]);
            IUnit targetUnit = this.CreateIUnit(values[2]);
            return inputUnit.PureConvert(inputValue, targetUnit);
        }

        #endregion
    }
}
