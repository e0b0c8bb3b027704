using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Creates a user with a password hash.
    /// </summary>
    [DataContract]
    public class CreateUserInput
    {
        [DataMember]
        public Guid CurrentUserSession { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserPassword { get; set; }
    }
}
