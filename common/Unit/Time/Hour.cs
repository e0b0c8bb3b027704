namespace Belvatia.MelriRio.Common.Unit.Time
{
    /// <summary>
    /// The hour, 3600 s.
    /// </summary>
    public class Hour : BaseUnit
    {
        public Hour()
            : base(UnitType.Time, "h", 3600)
        {
        }
    }
}
