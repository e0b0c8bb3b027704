/*
 * Holds one shared EmsConnector and one DeviceConnector, each built on the first read of its
 * property. Both get a delegate that asks the authentication connector for the logged user's data
 * each time it runs, not once at creation.
 */
using System;
using Belvatia.MelriRio.Common.Contract;
using Belvatia.MelriRio.Common.Contract.Device;
using Belvatia.MelriRio.Common.Contract.Ems;
using Belvatia.MelriRio.Common.Presentation.UserAccess;

namespace Belvatia.MelriRio.Common.Presentation.Connectors
{
    public class ConnectorInstance
    {
        private static EmsConnector emsConnector;
        private static DeviceConnector deviceConnector;
        
        public static EmsConnector EmsConnector
        {
            get
            {
                return emsConnector ?? (emsConnector = new EmsConnector(() => GuiAuthenticationConnector.Instance.GetConnector().GetLoggedUserData(), true));
            }
        }
        
        public static DeviceConnector DeviceConnector
        {
            get
            {
                return deviceConnector ?? (deviceConnector = new DeviceConnector(() => GuiAuthenticationConnector.Instance.GetConnector().GetLoggedUserData(), true));
            }
        }

        [Obsolete]
        public static void RefreshServices()
        {
            // The next read of either property builds a new connector.
            emsConnector = null;
            deviceConnector = null;
        }
    }
}
