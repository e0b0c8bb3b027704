using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// A group; IsAssigned marks, where a list is about a user, that the user is in it. Equal by id.
    /// </summary>
    [DataContract]
    public class GroupContainer
    {
        public GroupContainer(Guid groupId, string groupName, string description, bool isAssigned)
        {
            GroupId = groupId;
            GroupName = groupName;
            Description = description;
            IsAssigned = isAssigned;
        }

        [DataMember]
        public Guid GroupId { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool IsAssigned { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as GroupContainer;
            return other != null && other.GroupId == GroupId;
        }

        public override int GetHashCode()
        {
            return GroupId.GetHashCode();
        }
    }
}
