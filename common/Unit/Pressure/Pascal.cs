namespace Belvatia.MelriRio.Common.Unit.Pressure
{
    /// <summary>
    /// The pascal, the base unit of pressure.
    /// </summary>
    public class Pascal : BaseUnit
    {
        public Pascal()
            : base(UnitType.Pressure, "Pa", 1)
        {
        }
    }
}
