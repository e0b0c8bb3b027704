using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// Sets the date a user's account is active to (null: no end).
    /// </summary>
    [DataContract]
    public class ChangUserActiveDateInput : StandardInput
    {
        [DataMember]
        public DateTime? ActiveTo { get; set; }
    }
}
