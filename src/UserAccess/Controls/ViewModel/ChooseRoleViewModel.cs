/*
 * Holds a role list and the selected role's rights for a view, loading the roles from the
 * authentication connector on a BackgroundWorker. Each read of AllRoles starts a fetch unless one
 * is already running. The completion handler merges the result into the same collection and keeps
 * the whole result for rights lookups. The areRolesUpdating flag allows one fetch at a time and is
 * cleared on every completion path.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Logging;
using Belvatia.MelriRio.Common.Presentation.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class ChooseRoleViewModel : BasePropertyChanged
    {
        private ObservableCollection<RoleContainer> allRoles;

        /// <summary>
        /// Last non-null fetch result. SelectedRole reads rights from its RoleRightsCollection,
        /// keyed by role id.
        /// </summary>
        private GetAllRolesOutput allRolesOutput;

        /// <summary>
        /// True from just before a worker starts until its completion handler ends, so
        /// UpdateAllRoles calls in between start nothing.
        /// </summary>
        private bool areRolesUpdating;

        private RoleContainer selectedRole;

        private IList<RightContainer> selectedRoleRights;

        public ObservableCollection<RoleContainer> AllRoles
        {
            get
            {
                // Reading this property may start a background fetch, and the returned collection
                // is filled in place later.
                GetAllRoles();
                return allRoles;
            }
            set
            {
                allRoles = value;
                OnPropertyChanged(() => AllRoles);
            }
        }

        public RoleContainer SelectedRole
        {
            get
            {
                return selectedRole;
            }
            set
            {
                selectedRole = value;
                // Clearing the selection triggers a reload. Choosing a role looks up its rights in
                // the most recently merged result.
                if (value == null)
                {
                    UpdateAllRoles();
                }
                else
                {
                    SelectedRoleRights = allRolesOutput.RoleRightsCollection[selectedRole.RoleId];
                }

                OnPropertyChanged(() => SelectedRole);
            }
        }

        public IList<RightContainer> SelectedRoleRights
        {
            get
            {
                return selectedRoleRights;
            }
            set
            {
                selectedRoleRights = value;
                OnPropertyChanged(() => SelectedRoleRights);
            }
        }

        public void GetAllRoles()
        {
            if (allRoles == null)
            {
                allRoles = new ObservableCollection<RoleContainer>();
            }

            UpdateAllRoles();
        }

        public void UpdateAllRoles()
        {
            if (areRolesUpdating)
            {
                return;
            }

            // A new worker is made for each fetch. DoWork runs on a pool thread, and the completed
            // event is raised through the synchronization context that is current at
            // RunWorkerAsync.
            var bgWorker = new BackgroundWorker();
            bgWorker.DoWork += BgWorkerDoWork;
            bgWorker.RunWorkerCompleted += BgWorkerRunWorkerCompleted;
            areRolesUpdating = true;
            bgWorker.RunWorkerAsync();
        }

        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // An exception thrown here does not reach the caller. It arrives as e.Error in the
            // completion handler.
            e.Result = GuiAuthenticationConnector.Instance.GetConnector().GetAllRoles();
        }

        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ((BackgroundWorker)sender).Dispose();
            // A failed fetch is logged and leaves the current list untouched.
            if (e.Error != null)
            {
                LoggerHost.Log.Error(e.Error);
                areRolesUpdating = false;
                return;
            }

            // A null result leaves the current list and the last result untouched.
            if (e.Result == null)
            {
                areRolesUpdating = false;
                return;
            }

            allRolesOutput = (GetAllRolesOutput)e.Result;

            // Reconciles only when the roles differ. Missing roles are removed and new ones
            // appended in place, so the view stays bound to the same collection instance.
            if (allRoles.Count != allRolesOutput.RoleList.Count || allRoles.Any(r => !allRolesOutput.RoleList.Any(r1 => r1.RoleId == r.RoleId)))
            {
                // Copied to a list first, because removing from allRoles while enumerating it
                // would throw.
                List<RoleContainer> removableRoles = allRoles.Where(r => !allRolesOutput.RoleList.Any(r1 => r1.RoleId == r.RoleId)).ToList();
                foreach (var removableRole in removableRoles)
                {
                    allRoles.Remove(removableRole);
                }

                foreach (var role in allRolesOutput.RoleList)
                {
                    if (!allRoles.Any(r => r.RoleId == role.RoleId))
                    {
                        allRoles.Add(role);
                    }
                }

                OnPropertyChanged(() => AllRoles);
            }

            // Cleared only after the AllRoles notification above, so a binding that re-reads
            // AllRoles in response sees a fetch still marked running and starts no other.
            areRolesUpdating = false;
        }
    }
}
