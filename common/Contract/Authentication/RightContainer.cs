using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// A right the service knows: its full name and the path of its domain. Equal by id.
    /// </summary>
    [DataContract]
    public class RightContainer
    {
        public RightContainer(Guid rightId, string rightName, string domainPath)
        {
            RightId = rightId;
            RightName = rightName;
            DomainPath = domainPath;
        }

        [DataMember]
        public Guid RightId { get; private set; }

        [DataMember]
        public string RightName { get; private set; }

        [DataMember]
        public string DomainPath { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as RightContainer;
            return other != null && other.RightId == RightId;
        }

        public override int GetHashCode()
        {
            return RightId.GetHashCode();
        }
    }
}
