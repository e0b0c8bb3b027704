namespace Belvatia.MelriRio.Common.Unit.Temperature
{
    /// <summary>
    /// The degree Rankine: 0 °R is -273.15 °C, 9 °R are 5 °C.
    /// </summary>
    public class Rankine : BaseUnit
    {
        public Rankine()
            : base(UnitType.Temperature, "°R", 5.0 / 9, -491.67)
        {
        }
    }
}
