namespace Belvatia.MelriRio.Common.Unit.Time
{
    /// <summary>
    /// The minute, 60 s.
    /// </summary>
    public class Minute : BaseUnit
    {
        public Minute()
            : base(UnitType.Time, "min", 60)
        {
        }
    }
}
