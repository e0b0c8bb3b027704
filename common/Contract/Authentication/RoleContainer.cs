using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// A role; IsAssigned marks, where a list is about a group, that the group has it. Equal by id.
    /// </summary>
    [DataContract]
    public class RoleContainer
    {
        public RoleContainer(Guid roleId, string roleName, string description, bool isAssigned)
        {
            RoleId = roleId;
            RoleName = roleName;
            Description = description;
            IsAssigned = isAssigned;
        }

        [DataMember]
        public Guid RoleId { get; set; }

        [DataMember]
        public string RoleName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool IsAssigned { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as RoleContainer;
            return other != null && other.RoleId == RoleId;
        }

        public override int GetHashCode()
        {
            return RoleId.GetHashCode();
        }
    }
}
