namespace Belvatia.MelriRio.Common.Unit.Temperature
{
    /// <summary>
    /// The degree Fahrenheit: 32 °F is 0 °C, 9 °F are 5 °C.
    /// </summary>
    public class Fahrenheit : BaseUnit
    {
        public Fahrenheit()
            : base(UnitType.Temperature, "°F", 5.0 / 9, -32)
        {
        }
    }
}
