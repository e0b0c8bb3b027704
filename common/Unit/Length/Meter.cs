namespace Belvatia.MelriRio.Common.Unit.Length
{
    /// <summary>
    /// The meter, the base unit of length.
    /// </summary>
    public class Meter : BaseUnit
    {
        public Meter()
            : base(UnitType.Length, "m", 1)
        {
        }
    }
}
