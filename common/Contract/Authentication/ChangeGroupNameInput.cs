using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Renames a group and sets its description.
    /// </summary>
    [DataContract]
    public class ChangeGroupNameInput : StandardInput
    {
        [DataMember]
        public string GroupNewName { get; set; }

        [DataMember]
        public string GroupNewDescription { get; set; }
    }
}
