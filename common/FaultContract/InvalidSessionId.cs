using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.FaultContract
{
    /// <summary>
    /// Fault detail: the session is unknown to the service, or has ended.
    /// </summary>
    [DataContract]
    public class InvalidSessionId
    {
    }
}
