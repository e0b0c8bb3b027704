using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Puts a user into each listed group whose IsAssigned is set and takes it out of the others listed.
    /// </summary>
    [DataContract]
    public class ChangeUserGroupsInput
    {
        [DataMember]
        public Guid CurrentUserSession { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public List<GroupContainer> UserGroupList { get; set; }
    }
}
