using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos
{
    /// <summary>
    /// Fault detail: The client type is not allowed to sign in.
    /// </summary>
    [DataContract]
    public class UserInvalidClientType
    {
    }
}
