// Stand-in for the product's shift-management server: it holds the shift members in memory.
using System;
using System.Collections.Generic;
using Belvatia.MelriRio.Common.Contract.ShiftManagement;
using Belvatia.MelriRio.Common.Data;

namespace Belvatia.MelriRio.Stubs.Services.ShiftManagement
{
    public class ShiftManagementService : IShiftManagementService
    {
        private readonly List<SysShiftMemberData> members = new List<SysShiftMemberData>
        {
            new SysShiftMemberData { Id = Guid.NewGuid(), Name = "Anna Berg" },
            new SysShiftMemberData { Id = Guid.NewGuid(), Name = "Jonas Keller" },
            new SysShiftMemberData { Id = Guid.NewGuid(), Name = "Mira Sommer" }
        };

        public IList<SysShiftMemberData> GetAllShiftMembers()
        {
            // Copies, as a caller of the real server gets them.
            return members.ConvertAll(m => new SysShiftMemberData { Id = m.Id, Name = m.Name });
        }
    }
}
