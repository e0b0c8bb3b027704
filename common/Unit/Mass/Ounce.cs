namespace Belvatia.MelriRio.Common.Unit.Mass
{
    /// <summary>
    /// The ounce, 1/16 lb.
    /// </summary>
    public class Ounce : BaseUnit
    {
        public Ounce()
            : base(UnitType.Mass, "oz", 0.028349523125)
        {
        }
    }
}
