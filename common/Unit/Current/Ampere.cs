namespace Belvatia.MelriRio.Common.Unit.Current
{
    /// <summary>
    /// The ampere, the base unit of electric current.
    /// </summary>
    public class Ampere : BaseUnit
    {
        public Ampere()
            : base(UnitType.Current, "A", 1)
        {
        }
    }
}
