namespace Belvatia.MelriRio.Common.Unit.Temperature
{
    /// <summary>
    /// The kelvin: 0 K is -273.15 °C.
    /// </summary>
    public class Kelvin : BaseUnit
    {
        public Kelvin()
            : base(UnitType.Temperature, "K", 1, -273.15)
        {
        }
    }
}
