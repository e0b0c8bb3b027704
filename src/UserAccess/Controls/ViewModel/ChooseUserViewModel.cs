using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Logging;
using Belvatia.MelriRio.Common.Presentation.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    /// <summary>
    /// Holds the view model for the choose user control.
    /// </summary>
    public class ChooseUserViewModel : BasePropertyChanged
    {
        #region Properties

        /// <summary>
        /// The same instance is created once and then only changed in place, so bindings to it keep
        /// seeing updates.
        /// </summary>
        private ObservableCollection<UserContainer> allUsers;
        /// <summary>
        /// Gets or sets the all users.
        /// </summary>
        public ObservableCollection<UserContainer> AllUsers
        {
            get
            {
                // Every read of AllUsers starts a background refresh, unless one is still running.
                // The current list is returned at once, before the refresh ends.
                GetAllUsers();
                return allUsers;
            }
            set
            {
                allUsers = value;
                OnPropertyChanged(() => AllUsers);
            }
        }

        private UserContainer selectedUser;
        /// <summary>
        /// Gets or sets the selected user.
        /// </summary>
        public UserContainer SelectedUser
        {
            get
            {
                return selectedUser;
            }
            set
            {
                selectedUser = value;
                OnPropertyChanged(() => SelectedUser);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets all users.
        /// </summary>
        public void GetAllUsers()
        {
            if (allUsers == null)
            {
                allUsers = new ObservableCollection<UserContainer>();
            }

            UpdateAllUsers();
        }

        // When updating the user list all selected elements will be reset. So we use a flag to determine if an update is already running.
        private bool areUsersUpdating;

        /// <summary>
        /// Updates the all users.
        /// </summary>
        public void UpdateAllUsers()
        {
            // The flag is set here, before the worker starts, and cleared in the completion handler.
            // Any call made in between returns without starting another fetch.
            if (areUsersUpdating)
            {
                return;
            }

            // Get the users via background worker thread.
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += BgWorkerDoWork;
            bgWorker.RunWorkerCompleted += BgWorkerRunWorkerCompleted;
            areUsersUpdating = true;
            bgWorker.RunWorkerAsync();
        }

        private IList<UserContainer> allUsersOutput;

        /// <summary>
        /// Bg worker do work.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread. It must not touch allUsers, which is bound to the
            // UI. The result is applied only in the completion handler.
            allUsersOutput = GuiAuthenticationConnector.Instance.GetConnector().GetAllUsers();
        }

        /// <summary>
        /// Bg worker run worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ((BackgroundWorker)sender).Dispose();

            // A failed fetch is logged and, like a null result from the service, leaves the list
            // unchanged. The flag is still cleared, so a later read can try again.
            if (e.Error != null)
            {
                LoggerHost.Log.Error(e.Error.ToString());
                areUsersUpdating = false;
                return;
            }

            if (allUsersOutput == null)
            {
                areUsersUpdating = false;
                return;
            }

            #region Remove old users

            // This removes users whose UserId no longer comes back from the service. ToList is
            // needed because removing items while enumerating the collection would throw.
            var oldUsers = allUsers.Where(u => !allUsersOutput.Any(fetchedUser => fetchedUser.UserId == u.UserId)).ToList();
            foreach (var oldUser in oldUsers)
            {
                allUsers.Remove(oldUser);
            }

            #endregion Remove old User

            #region Add new Users or update ui

            // Add new users or update the existing ones --> To update the User ComboBox
            // Add the user if there is no one with the same UserId
            // Add new users
            // Update existing ones
            foreach (var user in allUsersOutput)
            {
                // Users are added when their UserId is new and otherwise matched by UserId, so a
                // renamed user is updated in place.
                if (!allUsers.Any(u => u.UserId == user.UserId))
                {
                    allUsers.Add(user);
                }
                else
                {
                    // Update the current active status and name in case the user was locked or his/her name will change
                    var existingUser = allUsers.Single(u => u.UserId == user.UserId);
                    // The fields are copied into the existing instance rather than replacing it.
                    // The object a selection points to therefore stays in the list.
                    existingUser.IsLocked = user.IsLocked;
                    existingUser.UserName = user.UserName;
                    existingUser.ActiveTo = user.ActiveTo;
                }
            }

            // This is raised once, after all removals, additions and updates are done.
            OnPropertyChanged(() => AllUsers);
            areUsersUpdating = false;

            #endregion Add new Users or update ui
        }

        #endregion Methods
    }
}
