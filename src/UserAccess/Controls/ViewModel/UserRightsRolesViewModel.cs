/*
 * Manages the list of user roles shown in an editor. It loads all roles on a background worker,
 * merges them into one observable list of role view models, and offers commands to add and delete
 * roles. Deletes, the refresh interface, each role's RefreshParent callback and the success timer
 * all lead to ResetViewModel, which reloads the list and hides the status messages. A flag allows
 * only one load at a time. The user's right comes from a security binding set in the constructor,
 * while both commands need a logged-in session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.UserAccess;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using static Belvatia.MelriRio.Common.Security.Domains.DomainHelper;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class UserRightsRolesViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        #region Dependency property

        /// <summary>
        /// Holds the error text as a binding target, so ShowError can attach a binding to it rather
        /// than a plain value.
        /// </summary>
        public static DependencyProperty ErrorMessageProperty =
           DependencyProperty.Register("ErrorMessage", typeof(object), typeof(UserRightsRolesViewModel));

        /// <summary>
        /// Filled by the security binding set in the constructor. Its type is object, so
        /// HasUserRight reads it back with as bool? and gets null for any value that is not a bool.
        /// </summary>
        public static DependencyProperty HasUserRightProperty =
            DependencyProperty.Register("HasUserRight", typeof(object), typeof(UserRightsRolesViewModel));

        #endregion Dependency property

        private delegate void ResetDelegate();

        private UserRightsRolesContainerViewModel selectedRoleVm;
        private Visibility errorVisibility = Visibility.Collapsed;
        private Visibility successVisibility = Visibility.Collapsed;
        /// <summary>
        /// True from the start of a load until its completion handler finishes; UpdateAllRoles
        /// ignores calls while it is set.
        /// </summary>
        private bool areRolesUpdating;
        /// <summary>
        /// Written only by BgWorkerDoWork and read by the completion handler.
        /// </summary>
        private GetAllRolesOutput allRolesOutput;

        private Timer timer;

        private GenericCommand deleteRoleCommand;
        private GenericCommand addRoleCommand;
        private ObservableCollection<UserRightsRolesContainerViewModel> allRolesList = new ObservableCollection<UserRightsRolesContainerViewModel>();

        public UserRightsRolesViewModel()
        {
            // The binding tracks the user's right for the UserPersonalData domain. The first load
            // starts at once, so AllRolesList stays empty until it completes.
            var hasUserRightBinding = GuiAuthenticationConnector.CreateSecurityBinding(Domains.Authentication.UserManagement.UserPersonalData);
            BindingOperations.SetBinding(this, HasUserRightProperty, hasUserRightBinding);
            UpdateAllRoles();
        }

        public UserRightsRolesContainerViewModel SelectedRoleVm
        {
            get
            {
                return selectedRoleVm;
            }
            set
            {
                selectedRoleVm = value;
                // A null selection only clears the field. A non-null one starts its own
                // ResetViewModel through BeginInvoke, so the setter returns without waiting. No
                // property-change notification is raised here.
                if (SelectedRoleVm != null)
                {
                    ResetDelegate reset = new ResetDelegate(() =>
                        {
                            value.ResetViewModel();
                        });
                    reset.BeginInvoke(null, null);
                }
            }
        }

        public void UpdateAllRoles()
        {
            // A call that arrives during a load is dropped, not queued, so changes made in the
            // meantime show up only on a later load.
            if (areRolesUpdating)
            {
                return;
            }

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += BgWorkerDoWork;
            worker.RunWorkerCompleted += BgWorkerRunWorkerCompleted;
            // The flag is set before the worker starts, so a second call made right after this one
            // sees it.
            areRolesUpdating = true;
            worker.RunWorkerAsync();
        }

        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a background thread and only stores the result. All list changes happen in
            // the completion handler, which BackgroundWorker raises through the caller's
            // synchronization context, typically the UI thread.
            allRolesOutput = GuiAuthenticationConnector.Instance.GetConnector().GetAllRoles();
        }

        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ((BackgroundWorker)sender).Dispose();
            // A failed load is shown and leaves the current list unchanged.
            if (e.Error != null)
            {
                areRolesUpdating = false;
                ShowError(e.Error.Message);
                return;
            }

            // A null result ends the load with the list untouched and no message.
            if (allRolesOutput == null)
            {
                areRolesUpdating = false;                
                return;
            }
            // Merges by role name: a known name gets its SelectedRole replaced in place, and an
            // unknown one gets a new view model wired to ResetViewModel. Example: local Role1 and
            // Role2, server returns Role2 and Role3; Role2 is updated, Role3 is added, and Role1
            // is removed below if its IsRoleAdded is true.
            foreach (RoleContainer roleContainer in allRolesOutput.RoleList)
            {
                if (allRolesList.Any(a => a.SelectedRole.RoleName == roleContainer.RoleName))
                {
                    var roleContainerVm = AllRolesList.FirstOrDefault(a => a.SelectedRole.RoleName == roleContainer.RoleName);
                    if (roleContainerVm != null)
                    { 
                        roleContainerVm.SelectedRole = roleContainer;

                        // Points the selection at the refreshed item. A selected role with an
                        // empty RoleId has no id yet, so it is matched by name; otherwise it is
                        // matched by RoleId. Setting SelectedRoleVm again starts that item's
                        // reset.
                        if (SelectedRoleVm != null && SelectedRoleVm.SelectedRole.RoleId == Guid.Empty)
                        {
                            if (SelectedRoleVm != null && SelectedRoleVm.SelectedRole.RoleName == roleContainerVm.SelectedRole.RoleName)
                            {
                                SelectedRoleVm = roleContainerVm;
                            }
                        }
                        else                       
                        {
                            if (SelectedRoleVm != null && SelectedRoleVm.SelectedRole.RoleId == roleContainerVm.SelectedRole.RoleId)
                            {
                                SelectedRoleVm = roleContainerVm;
                            }              
                        }
                    }
                }
                else
                {
                    allRolesList.Add(new UserRightsRolesContainerViewModel
                    {
                        SelectedRole = roleContainer,
                        RefreshParent = ResetViewModel
                    });
                }
            }

            // Removals are collected first, because removing while enumerating AllRolesList would
            // invalidate the enumerator. Entries whose IsRoleAdded is false are kept even when the
            // server no longer lists them.
            List<UserRightsRolesContainerViewModel> toBeRemovedList = new List<UserRightsRolesContainerViewModel>();
            foreach (UserRightsRolesContainerViewModel roleContainer in AllRolesList)
            {
                if (!allRolesOutput.RoleList.Any(a => a.RoleName == roleContainer.SelectedRole.RoleName) && roleContainer.IsRoleAdded)
                {
                    toBeRemovedList.Add(roleContainer);
                }
            }

            foreach (UserRightsRolesContainerViewModel roleContainerViewModel in toBeRemovedList)
            {
                allRolesList.Remove(roleContainerViewModel);
            }

            // Raised although the collection instance is unchanged, so bindings read the whole
            // list again.
            OnPropertyChanged(() => AllRolesList);

            areRolesUpdating = false;
        }

        public ObservableCollection<UserRightsRolesContainerViewModel> AllRolesList
        {
            get
            {
                return allRolesList;
            }
            set
            {
                allRolesList = value;
                OnPropertyChanged(() => AllRolesList);
            }
        }

        public object ErrorMessage
        {
            get
            {
                return GetValue(ErrorMessageProperty);
            }
            set
            {
                SetValue(ErrorMessageProperty, value);
            }
        }

        public Visibility ErrorVisibility
        {
            get
            {
                return errorVisibility;
            }
            set
            {
                errorVisibility = value;
                OnPropertyChanged(() => ErrorVisibility);
            }
        }

        public Visibility SuccessVisibility
        {
            get
            {
                return successVisibility;
            }
            set
            {
                successVisibility = value;
                OnPropertyChanged(() => SuccessVisibility);
            }
        }      

        public bool? HasUserRight
        {
            get
            {
                return GetValue(HasUserRightProperty) as bool?;
            }
            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        #region private methods

        private void ShowSuccess()
        {
            SuccessVisibility = Visibility.Visible;
            // The display time comes from configuration and defaults to 1500 ms. Zero or less
            // skips the timer, so the success message stays until the next reset.
            int showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);
            if (showTimeMilliseconds > 0)
            {
                timer = new Timer();
                timer.Elapsed += TimerElapsed;
                timer.Interval = showTimeMilliseconds;
                timer.Start();
            }
        }

        /// <summary>
        /// Stops and disposes its timer so it fires only once. Elapsed comes on a thread-pool
        /// thread, so this reset runs off the UI thread.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            ((Timer)sender).Stop();
            ((Timer)sender).Dispose();
            ResetViewModel();
        }

        private void ResetViewModel()
        {
            // The reload is only started here; its result, or any error, arrives later through the
            // completion handler.
            UpdateAllRoles();
            ErrorVisibility = Visibility.Collapsed;
            SuccessVisibility = Visibility.Collapsed;
        }

        private void ShowError(string message)
        {
            ErrorVisibility = Visibility.Visible;
            // Attaches the binding that CreateTranslateBinding builds from the message, replacing
            // any earlier error binding.
            var errorBinding = message.CreateTranslateBinding();
            BindingOperations.SetBinding(this, ErrorMessageProperty, errorBinding);
        }

        #endregion private methods

        #region DeleteRoleCommand

        public ICommand DeleteRoleCommand
        {
            get
            {
                if (deleteRoleCommand == null)
                {
                    // Created once, on first read; the can-execute lambda reads
                    // CanDeleteRoleExecute each time it is asked.
                    deleteRoleCommand = new GenericCommand(DeleteRole, canExecute => CanDeleteRoleExecute);
                }
                return deleteRoleCommand;
            }
        }

        public bool CanDeleteRoleExecute
        {
            get
            {
                // Requires logged user data with a non-empty SessionId; CanAddRoleExecute applies
                // the same test.
                return GuiAuthenticationConnector.Instance.LoggedUserData != null && GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty;
            }
        }

        private void DeleteRole(object o)
        {
            try
            {
                // Any argument that is not a role view model is ignored, and no reset follows.
                if (o is UserRightsRolesContainerViewModel)
                {
                    UserRightsRolesContainerViewModel roleContainer = o as UserRightsRolesContainerViewModel;
                    // A role whose IsRoleAdded is false is only removed from the local list.
                    // Otherwise the delete goes to the role's ModifyRoleVm, and only when that
                    // object's CanDeleteRoleExecute allows it.
                    if (!roleContainer.IsRoleAdded)
                    {
                        if (AllRolesList.Contains(roleContainer))
                        {
                            AllRolesList.Remove(roleContainer);
                        }
                    }
                    else
                    {
                        if (roleContainer.ModifyRoleVm.CanDeleteRoleExecute)
                        {
                            roleContainer.ModifyRoleVm.DeleteRoleCommand.Execute(roleContainer.SelectedRole);
                        }                       
                    }
                    // Reloads from the server afterwards so the list reflects the delete.
                    ResetViewModel();
                }
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        #endregion DeleteRoleCommand

        #region AddRoleCommand

        public ICommand AddRoleCommand
        {
            get
            {
                if (addRoleCommand == null)
                {
                    addRoleCommand = new GenericCommand(AddRole, canExecute => CanAddRoleExecute);
                }
                return addRoleCommand;
            }
        }

        public bool CanAddRoleExecute
        {
            get
            {
                return GuiAuthenticationConnector.Instance.LoggedUserData != null && GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty;
            }
        }

        private string FindRoleName()
        {
            int i = 0;
            string namePrefix = "Role";
            // Counts up from 1 until Role<i> is free, comparing without regard to case. Example:
            // with Role1 and role2 present, 1 and 2 are taken, so Role3 is returned.
            do
            {
                i++;
            }
            while (AllRolesList.Any(a => a.SelectedRole.RoleName.ToUpper() == string.Format("{0}{1}", namePrefix, i).ToUpper()));
            return string.Format("{0}{1}", namePrefix, i);
        }

        private void AddRole(object input)
        {
            // Only an explicit false blocks the add; null, as when the binding has not yet
            // supplied a bool, lets it go ahead.
            if (HasUserRight != null && HasUserRight.Value == false)
            {
                ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }

            try
            {
                // A new role starts with an empty id and a generated name, is added to the list
                // and then saved. Its empty RoleId is why the load merge matches the selected role
                // by name.
                UserRightsRolesContainerViewModel roleContainerViewModel = new UserRightsRolesContainerViewModel()
                {
                    SelectedRole = new RoleContainer(Guid.Empty, FindRoleName(), string.Empty, true),
                    RefreshParent = ResetViewModel
                };
                AllRolesList.Add(roleContainerViewModel);
                roleContainerViewModel.SaveRoleData();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        #endregion AddRoleCommand

        /// <summary>
        /// As an explicit interface member, it can be called only through IRefreshableViewModel.
        /// </summary>
        void IRefreshableViewModel.Refresh()
        {
            ResetViewModel();
        }
    }
}
