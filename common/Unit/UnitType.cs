namespace Belvatia.MelriRio.Common.Unit
{
    /// <summary>
    /// The kind of quantity a unit measures.
    /// </summary>
    public enum UnitType
    {
        None,
        Mass,
        Length,
        Pressure,
        Temperature,
        Time,
        Current
    }
}
