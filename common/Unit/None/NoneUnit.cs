namespace Belvatia.MelriRio.Common.Unit.None
{
    /// <summary>
    /// The unit of values without a unit.
    /// </summary>
    public class NoneUnit : BaseUnit
    {
        public NoneUnit()
            : base(UnitType.None, "", 1)
        {
        }
    }
}
