/*
 * Carries a user's e-mail address and product-specific fields, read by GetPersonalData and sent by
 * ChangePersonalData.
 */
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// A user's personal data.
    /// </summary>
    [DataContract]
    public class PersonalData
    {
        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public CustomUserData CustomData { get; set; }
    }
}
