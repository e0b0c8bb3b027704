using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Creates a role holding the given rights and gives it to the given groups.
    /// </summary>
    [DataContract]
    public class CreateRoleInput
    {
        [DataMember]
        public Guid CurrentUserSession { get; set; }

        [DataMember]
        public string RoleName { get; set; }

        [DataMember]
        public List<Guid> GroupList { get; set; }

        [DataMember]
        public List<Guid> RightList { get; set; }
    }
}
