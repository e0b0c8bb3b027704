using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Every role; IsAssigned marks those the group has.
    /// </summary>
    [DataContract]
    public class GetGroupRolesOutput
    {
        [DataMember]
        public List<RoleContainer> GroupRolesList { get; set; }
    }
}
