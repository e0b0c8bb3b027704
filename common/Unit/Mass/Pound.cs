namespace Belvatia.MelriRio.Common.Unit.Mass
{
    /// <summary>
    /// The pound, 0.45359237 kg.
    /// </summary>
    public class Pound : BaseUnit
    {
        public Pound()
            : base(UnitType.Mass, "lb", 0.45359237)
        {
        }
    }
}
