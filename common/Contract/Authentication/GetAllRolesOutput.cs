using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Every role, with the rights of each role by role id.
    /// </summary>
    [DataContract]
    public class GetAllRolesOutput
    {
        [DataMember]
        public List<RoleContainer> RoleList { get; set; }

        [DataMember]
        public Dictionary<Guid, List<RightContainer>> RoleRightsCollection { get; set; }
    }
}
