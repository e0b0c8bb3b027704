using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Creates a group holding the given users and roles.
    /// </summary>
    [DataContract]
    public class CreateGroupInput
    {
        [DataMember]
        public Guid CurrentUserSession { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public List<Guid> UserList { get; set; }

        [DataMember]
        public List<Guid> RoleList { get; set; }
    }
}
