/*
 * Keeps a list of all groups, loaded from the authentication service on a BackgroundWorker, and
 * the roles of the chosen group. Reading AllGroups or clearing the selection starts a fetch,
 * unless one is already running. When the fetch completes, the result is merged into the same
 * collection by GroupId instead of replacing it. The last output is stored so that choosing a
 * group can look up its roles. The areGroupsUpdating flag allows only one fetch at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Logging;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class ChooseGroupViewModel : BasePropertyChanged
    {
        private ObservableCollection<GroupContainer> allGroups;
        /// <summary>
        /// The last fetched output. Its GroupRolesCollection is indexed by GroupId to find a
        /// group's roles.
        /// </summary>
        private GetAllGroupsOutput allGroupsOutput;
        private bool areGroupsUpdating;
        private GroupContainer selectedGroup;
        private IList<RoleContainer> selectedGroupRoles;

        public ObservableCollection<GroupContainer> AllGroups
        {
            get
            {
                // Every read of AllGroups starts a refresh, so a binding that reads the property
                // also triggers a fetch.
                GetAllGroups();
                return allGroups;
            }
            set
            {
                allGroups = value;
                OnPropertyChanged(() => AllGroups);
            }
        }

        public GroupContainer SelectedGroup
        {
            get
            {
                return selectedGroup;
            }
            set
            {
                selectedGroup = value;

                // Clearing the selection reloads the groups. Choosing a group needs a finished
                // load, because allGroupsOutput is set only when a fetch is merged into the list.
                if (value == null)
                {
                    UpdateAllGroups();
                }
                else
                {
                    // Looks up the roles of the chosen group by its GroupId in the last fetched
                    // output.
                    SelectedGroupRoles = allGroupsOutput.GroupRolesCollection[selectedGroup.GroupId];
                }

                OnPropertyChanged(() => SelectedGroup);
            }
        }

        public IList<RoleContainer> SelectedGroupRoles
        {
            get
            {
                return selectedGroupRoles;
            }
            set
            {
                selectedGroupRoles = value;
                OnPropertyChanged(() => SelectedGroupRoles);
            }
        }

        public void GetAllGroups()
        {
            if (allGroups == null)
            {
                // The collection is created once and then updated in place, so bound views keep
                // the same instance.
                allGroups = new ObservableCollection<GroupContainer>();
            }

            UpdateAllGroups();
        }

        public void UpdateAllGroups()
        {
            // While a fetch is running, further calls return at once, so no second worker starts.
            if (areGroupsUpdating)
            {
                return;
            }

            var bgWorker = new BackgroundWorker();
            bgWorker.DoWork += BgWorkerDoWork;
            bgWorker.RunWorkerCompleted += BgWorkerRunWorkerCompleted;
            // The flag is set before the worker starts, so a read during the fetch finds it set.
            areGroupsUpdating = true;
            bgWorker.RunWorkerAsync();
        }

        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread. An exception here reaches the completed handler as e.Error.
            e.Result = GuiAuthenticationConnector.Instance.GetConnector().GetAllGroups();

        }

        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (sender as BackgroundWorker).Dispose();

            // A failed fetch is logged; the flag is reset and the list is left unchanged.
            if (e.Error != null)
            {
                LoggerHost.Log.Error(e.Error);
                areGroupsUpdating = false;
                return;
            }

            // When no output was received, the flag is reset and the list and the last output
            // are left unchanged.
            if (e.Result == null)
            {
                areGroupsUpdating = false;
                return;
            }

            // The output is stored before the comparison, so role lookups use the newest data even
            // when the list stays unchanged.
            allGroupsOutput = (GetAllGroupsOutput)e.Result;

            // The merge runs only when the groups differ; the same groups leave the list as it is.
            if (allGroups.Count != allGroupsOutput.GroupList.Count || allGroups.Any(r => !allGroupsOutput.GroupList.Any(r1 => r1.GroupId == r.GroupId)))
            {
                // ToList takes a snapshot first, so removing items does not change the collection
                // while it is being enumerated. For example, with current ids {1,2,3} and fetched
                // {2,3,4}, group 1 is removed and group 4 is added at the end.
                var removableGroups = allGroups.Where(r => !allGroupsOutput.GroupList.Any(r1 => r1.GroupId == r.GroupId)).ToList();
                foreach (var removableGroup in removableGroups)
                {
                    allGroups.Remove(removableGroup);
                }

                foreach (var group in allGroupsOutput.GroupList)
                {
                    if (!allGroups.Any(r => r.GroupId == group.GroupId))
                    {
                        allGroups.Add(group);
                    }
                }

                // Notifies views of the change, even though the same collection instance was
                // changed in place.
                OnPropertyChanged(() => AllGroups);
            }

            // The flag is reset only after the notification, so any read of AllGroups during that
            // notification starts no new fetch.
            areGroupsUpdating = false;
        }
    }
}
