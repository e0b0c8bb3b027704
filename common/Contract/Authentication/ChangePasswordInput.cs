using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Sets a new password hash for the named user.
    /// </summary>
    [DataContract]
    public class ChangePasswordInput
    {
        [DataMember]
        public Guid CurrentUserSession { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserNewPassword { get; set; }
    }
}
