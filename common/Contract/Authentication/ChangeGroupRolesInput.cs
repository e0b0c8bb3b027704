using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Gives a group each listed role whose IsAssigned is set and takes the others listed away.
    /// </summary>
    [DataContract]
    public class ChangeGroupRolesInput : StandardInput
    {
        [DataMember]
        public List<RoleContainer> GroupRolesList { get; set; }
    }
}
