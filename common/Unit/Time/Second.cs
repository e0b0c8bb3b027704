namespace Belvatia.MelriRio.Common.Unit.Time
{
    /// <summary>
    /// The second, the base unit of time.
    /// </summary>
    public class Second : BaseUnit
    {
        public Second()
            : base(UnitType.Time, "s", 1)
        {
        }
    }
}
