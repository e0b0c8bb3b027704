/*
 * Concrete unit converter. Two values mean a number and its unit; three mean a number, a source
 * unit and a target unit.
 */
using System;

namespace Belvatia.MelriRio.Common.Presentation.ValueConverter
{
    public class UnitConverter : UnitBaseConverter
    {

        #region public methods

        public override object SimpleConvert(object[] values)
        {
            // The value is parsed from its text with the thread's current culture, not the
            // binding's culture argument.
            double value = Double.Parse(values[0].ToString());

            Belvatia.MelriRio.Common.Unit.IUnit unit = CreateIUnit(values[1]);
            
            return unit.Convert(value);
        }

        public override object AdvancedConvert(object[] values)
        {
            double value = Double.Parse(values[0].ToString());

            Belvatia.MelriRio.Common.Unit.IUnit convertFrom = CreateIUnit(values[1]);

            Belvatia.MelriRio.Common.Unit.IUnit convertTo = CreateIUnit(values[2]);      
      
            // The source unit performs the conversion into the target unit.
            return convertFrom.Convert(value, convertTo);
        }

        #endregion
    }


}
