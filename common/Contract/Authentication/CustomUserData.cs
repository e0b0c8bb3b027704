using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// The product's own fields of a user's personal data.
    /// </summary>
    [DataContract]
    public class CustomUserData
    {
        [DataMember]
        public int Age { get; set; }

        [DataMember]
        public uint LogoutIdleTime { get; set; }

        [DataMember]
        public string Website { get; set; }

        [DataMember]
        public string Culture { get; set; }
    }
}
