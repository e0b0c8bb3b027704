/*
 * Supplies the worker lists for shift management. Available workers are loaded lazily through a
 * ShiftManagementConnector, while shift managers are a fixed set of three built in code. The
 * constructor creates the connector with a callback that reads the logged-in user's data from
 * GuiAuthenticationConnector. If creating it throws, the exception is discarded and the connector
 * stays null, so AvailableWorkers then returns null instead of a list. Both getters build their
 * list on the first read and cache it in the backing field, and either setter replaces the cached
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.ShiftManagement;
using Belvatia.MelriRio.Common.Data;
using Belvatia.MelriRio.Common.Presentation.Shift.ViewModel;
using Belvatia.MelriRio.Common.Presentation.UserAccess;

namespace Belvatia.MelriRio.Common.Presentation.Shift
{
    public class ShiftManagement
    {
        private ShiftManagementConnector connector;

        private ObservableCollection<WorkerViewModel> availableWorkers;
        public ObservableCollection<WorkerViewModel> AvailableWorkers
        {
            get
            {
                // The list loads only once, and later reads return the cached list even if the
                // server data changes. Assigning null through the setter makes the next read load
                // it again, as long as a connector exists.
                if (availableWorkers == null && connector != null)
                {
                    availableWorkers = new ObservableCollection<WorkerViewModel>();
                    IList<SysShiftMemberData> allShiftMembers = connector.GetAllShiftMembers();
                    foreach (SysShiftMemberData dataItem in allShiftMembers)
                    {
                        // Each SysShiftMemberData record maps to one view model, in the order
                        // GetAllShiftMembers returns them.
                        availableWorkers.Add(WorkerViewModel.CreateFromSysShiftMemberData(dataItem));
                    }
                }
                return availableWorkers;               
            }
            set
            {
                availableWorkers = value;
            }
        }

        private ObservableCollection<WorkerViewModel> shiftManagers;
        public ObservableCollection<WorkerViewModel> ShiftManagers
        {
            get
            {
                // With no cached list, the three fixed managers are built and cached; unlike
                // AvailableWorkers, this never depends on the connector.
                if (shiftManagers == null)
                {
                    CreateShiftManagersExample();
                }
                return shiftManagers;
            }
            set
            {
                shiftManagers = value;
            }
        }

        public ShiftManagement()
        {
            try
            {
                // The lambda reads the logged user data when the connector invokes it, not at the
                // moment of construction.
                connector = new ShiftManagementConnector(() => GuiAuthenticationConnector.Instance.GetConnector().GetLoggedUserData());               
            }
            catch (Exception)
            {

            }
        }
     
        private void CreateShiftManagersExample()
        {
            // Assigns the backing field directly, so no setter logic runs.
            shiftManagers = new ObservableCollection<WorkerViewModel>();
            WorkerViewModel manager1 = new WorkerViewModel()
            {
                WorkerName = "shiftManager1",
                Color = Brushes.LightCoral,
                WorkerId = new Guid("98543287-A1CA-4DF2-AE6B-0F72AD8BD6CE")
            };
            WorkerViewModel manager2 = new WorkerViewModel()
            {
                WorkerName = "shiftManager2",
                Color = Brushes.LightSeaGreen,
                WorkerId = new Guid("5C0E2B1D-7F4A-4E36-9B8C-2D61A7F3E904")
            };
            WorkerViewModel manager3 = new WorkerViewModel()
            {
                WorkerName = "shiftManager3",
                Color = Brushes.LightYellow,
                WorkerId = new Guid("E3A9D5C2-1B7F-4C08-8E4D-6F2B9A0C7D15")
            };
            shiftManagers.Add(manager1);
            shiftManagers.Add(manager2);
            shiftManagers.Add(manager3);
        }
    }
}
