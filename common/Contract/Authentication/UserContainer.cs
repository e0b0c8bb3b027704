/*
 * One user entry in GetAllUsers' list, with its lock state and the end of its active period.
 */
using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// A user as the service lists it.
    /// </summary>
    [DataContract]
    public class UserContainer
    {
        /// <summary>
        /// This constructor leaves IsLocked false and ActiveTo null; they are set separately.
        /// </summary>
        public UserContainer(string userName, Guid userId)
        {
            UserName = userName;
            UserId = userId;
        }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public bool IsLocked { get; set; }

        [DataMember]
        public DateTime? ActiveTo { get; set; }
    }
}
