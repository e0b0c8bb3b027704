namespace Belvatia.MelriRio.Common.Unit.Temperature
{
    /// <summary>
    /// The degree Celsius, the base unit of temperature.
    /// </summary>
    public class Celsius : BaseUnit
    {
        public Celsius()
            : base(UnitType.Temperature, "°C", 1)
        {
        }
    }
}
