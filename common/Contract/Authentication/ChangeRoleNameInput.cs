using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Renames a role and sets its description.
    /// </summary>
    [DataContract]
    public class ChangeRoleNameInput : StandardInput
    {
        [DataMember]
        public string RoleNewName { get; set; }

        [DataMember]
        public string RoleNewDescription { get; set; }
    }
}
