namespace Belvatia.MelriRio.Common.Unit.Mass
{
    /// <summary>
    /// The kilogram, the base unit of mass.
    /// </summary>
    public class Kg : BaseUnit
    {
        public Kg()
            : base(UnitType.Mass, "kg", 1)
        {
        }
    }
}
