using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Signs a user in with a password hash.
    /// </summary>
    [DataContract]
    public class LoginInput
    {
        [DataMember]
        public ClientType ClientType { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserHashedPassword { get; set; }
    }
}
