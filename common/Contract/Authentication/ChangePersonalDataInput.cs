using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Replaces a user's personal data.
    /// </summary>
    [DataContract]
    public class ChangePersonalDataInput : StandardInput
    {
        [DataMember]
        public PersonalData PersonalData { get; set; }
    }
}
