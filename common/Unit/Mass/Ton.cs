namespace Belvatia.MelriRio.Common.Unit.Mass
{
    /// <summary>
    /// The metric ton, 1000 kg.
    /// </summary>
    public class Ton : BaseUnit
    {
        public Ton()
            : base(UnitType.Mass, "t", 1000)
        {
        }
    }
}
