using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Every right, mapped to whether the role has it. Empty, not null, when new.
    /// </summary>
    [DataContract]
    public class GetRoleRightsOutput
    {
        public GetRoleRightsOutput()
        {
            RoleRightCollection = new Dictionary<RightContainer, bool>();
        }

        [DataMember]
        public Dictionary<RightContainer, bool> RoleRightCollection { get; set; }
    }
}
