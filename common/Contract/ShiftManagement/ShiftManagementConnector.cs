using System;
using System.Collections.Generic;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Data;
using Belvatia.MelriRio.Common.Microkernel;

namespace Belvatia.MelriRio.Common.Contract.ShiftManagement
{
    /// <summary>
    /// The client of the shift-management service.
    /// </summary>
    public class ShiftManagementConnector
    {
        private readonly IShiftManagementService service;

        /// <summary>
        /// Takes the service from the factory, so a missing mapping fails here. The shift members are
        /// the same for every user, so no session is passed.
        /// </summary>
        public ShiftManagementConnector(Func<LoggedUserData> loggedUserData)
        {
            service = Factory<IShiftManagementService>.CreateInstance();
        }

        public IList<SysShiftMemberData> GetAllShiftMembers()
        {
            return service.GetAllShiftMembers();
        }
    }
}
