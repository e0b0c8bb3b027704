using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// A user's personal data.
    /// </summary>
    [DataContract]
    public class GetPersonalDataOutput
    {
        [DataMember]
        public PersonalData PersonalData { get; set; }
    }
}
