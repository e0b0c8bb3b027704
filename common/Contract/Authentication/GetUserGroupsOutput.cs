using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Every group; IsAssigned marks those the user is in.
    /// </summary>
    [DataContract]
    public class GetUserGroupsOutput
    {
        [DataMember]
        public List<GroupContainer> UserGroupList { get; set; }
    }
}
