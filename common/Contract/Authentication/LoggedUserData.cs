using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// The session of a signed-in user, as the authentication service gives it at login.
    /// </summary>
    [DataContract]
    public class LoggedUserData
    {
        [DataMember]
        public Guid SessionId { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public DateTime? ActiveTo { get; set; }
    }
}
