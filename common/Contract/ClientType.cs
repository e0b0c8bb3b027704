namespace Belvatia.MelriRio.Common.Contract
{
    /// <summary>
    /// The kind of program a user signs in from.
    /// </summary>
    public enum ClientType
    {
        CustomerApplication
    }
}
