using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos
{
    /// <summary>
    /// Fault detail: No user, group, role or right has the id.
    /// </summary>
    [DataContract]
    public class UserInvalidId
    {
    }
}
