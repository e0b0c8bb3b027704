using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Every group, with the roles of each group by group id.
    /// </summary>
    [DataContract]
    public class GetAllGroupsOutput
    {
        [DataMember]
        public List<GroupContainer> GroupList { get; set; }

        [DataMember]
        public Dictionary<Guid, List<RoleContainer>> GroupRolesCollection { get; set; }
    }
}
