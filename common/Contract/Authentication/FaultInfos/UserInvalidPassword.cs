using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos
{
    /// <summary>
    /// Fault detail: The password is wrong or empty.
    /// </summary>
    [DataContract]
    public class UserInvalidPassword
    {
    }
}
