using System;
using Belvatia.MelriRio.Common.Contract.Authentication;

namespace Belvatia.MelriRio.Common.Contract.Device
{
    /// <summary>
    /// The client of the device service. Nothing but its construction is used yet.
    /// </summary>
    public class DeviceConnector
    {
        public DeviceConnector(Func<LoggedUserData> loggedUserData, bool connect)
        {
        }
    }
}
