using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos
{
    /// <summary>
    /// Fault detail: The login name is unknown or the user is locked.
    /// </summary>
    [DataContract]
    public class UserInvalidLogin
    {
    }
}
