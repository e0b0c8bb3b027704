using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Gives a role each listed right mapped to true and takes those mapped to false away.
    /// </summary>
    [DataContract]
    public class ChangeRoleRightsInput : StandardInput
    {
        [DataMember]
        public Dictionary<RightContainer, bool> RoleRightsList { get; set; }
    }
}
