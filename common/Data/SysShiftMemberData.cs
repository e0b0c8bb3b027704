using System;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.Data
{
    /// <summary>
    /// A shift member as the shift-management service gives it.
    /// </summary>
    [DataContract]
    public class SysShiftMemberData
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
