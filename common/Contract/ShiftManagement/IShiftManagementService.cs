/*
 * Declares the WCF operation clients use to read all shift members, with no session argument.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Belvatia.MelriRio.Common.Data;

namespace Belvatia.MelriRio.Common.Contract.ShiftManagement
{
    /// <summary>
    /// The shift-management service.
    /// </summary>
    [ServiceContract]
    public interface IShiftManagementService
    {
        [OperationContract]
        IList<SysShiftMemberData> GetAllShiftMembers();
    }
}
