using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// A request about one user, group or role (EntityId), made in a session.
    /// </summary>
    [DataContract]
    public class StandardInput
    {
        [DataMember]
        public Guid CurrentUserSession { get; set; }

        [DataMember]
        public Guid EntityId { get; set; }
    }
}
