/*
 * Backs a form that creates a group from a name, a set of toggled user ids and a set of toggled
 * role ids, and sends it through the authentication connector. Users and roles load synchronously
 * on the first read of AllUsersList or AllRoles, and again on Refresh, which also empties both
 * selections. SaveGroup checks the HasUserRight binding, copies the form into CreatedGroup and
 * calls CreateGroup. On success it clears the name, shows a success banner, reloads and starts a
 * timer that hides the banner. Every failure goes through ShowError, which sets a translated
 * ErrorMessage binding and calls an optional error callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.FaultContract;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Security;
using Belvatia.MelriRio.Common.Security.Domains;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class CreateGroupViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        /// <summary>
        /// Filled only through the translation binding that ShowError sets, never by direct
        /// assignment in this class.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(object), typeof(CreateGroupViewModel));

        /// <summary>
        /// Bound in the constructor to the security binding for the create-group right. It is
        /// stored as object and read back as bool?.
        /// </summary>
        public static DependencyProperty HasUserRightProperty =
            DependencyProperty.Register("HasUserRight", typeof(object), typeof(CreateGroupViewModel));

        private Visibility errorVisibility = Visibility.Collapsed;

        /// <summary>
        /// The timer from the latest success, kept so that the next success can stop it.
        /// </summary>
        private DispatcherTimer timer;

        #region CommandHandler

        /// <summary>
        /// Optional callbacks that may be null. They are set by RegisterInfoActions or by assigning
        /// these public fields.
        /// </summary>
        public Action<string>
            RegisterInfoAction;

        public Action<string>
            RegisterErrorInfoAction;

        #endregion

        private ObservableCollection<UserContainer> allUsersList;

        /// <summary>
        /// Allocated on the first save and reused afterwards. CreateNewGroup overwrites its fields
        /// before each call.
        /// </summary>
        private CreateGroupInput createdGroup;

        private string groupName;

        /// <summary>
        /// Ids toggled by UserClicked. Each user reload replaces this with a new empty list.
        /// </summary>
        private List<Guid> usersToAddList;

        /// <summary>
        /// Ids toggled by RoleChanged. Refresh clears this list in place.
        /// </summary>
        private List<Guid> rolesToAddList;

        private ObservableCollection<RoleContainer> allRoles;

        private GenericCommand roleChanged;

        private GenericCommand refreshCommand;

        private GenericCommand saveGroupCommand;

        private GenericCommand userClicked;

        private Visibility saveGroupSuccessVisibility = Visibility.Collapsed;

        public CreateGroupViewModel()
        {
            Binding visibilityBinding =
                GuiAuthenticationConnector.CreateSecurityBinding(
                    DomainHelper.Domains.Authentication.GroupsManagement.CreateGroup);
            // HasUserRight follows the security binding from here on, so it can change without
            // this class setting it.
            BindingOperations.SetBinding(this, HasUserRightProperty, visibilityBinding);
        }

        public ObservableCollection<RoleContainer> AllRoles
        {
            get
            {
                // Loads only while null. A fetch that fails leaves it null, so the next read tries
                // again and can report the error again.
                if (allRoles == null)
                {
                    GetAllRoles();
                }

                return allRoles;
            }
            set
            {
                allRoles = value;
                OnPropertyChanged(() => AllRoles);
            }
        }

        public string GroupName
        {
            get
            {
                return groupName;
            }
            set
            {
                groupName = value;
                OnPropertyChanged(() => GroupName);
            }
        }

        public CreateGroupInput CreatedGroup
        {
            get
            {
                return createdGroup;
            }
            set
            {
                createdGroup = value;
                OnPropertyChanged(() => CreatedGroup);
            }
        }

        public ObservableCollection<UserContainer> AllUsersList
        {
            get
            {
                if (allUsersList == null)
                {
                    // Assigned before loading, so a failed load leaves an empty list and later
                    // reads do not retry.
                    AllUsersList = new ObservableCollection<UserContainer>();
                    GetAllUsersList();
                }

                return allUsersList;
            }
            set
            {
                allUsersList = value;
                OnPropertyChanged(() => AllUsersList);
            }
        }

        public List<Guid> UsersToAddList
        {
            get
            {
                if (usersToAddList == null)
                {
                    usersToAddList = new List<Guid>();
                }

                return usersToAddList;
            }
            set
            {
                usersToAddList = value;
                OnPropertyChanged(() => UsersToAddList);
            }
        }

        public List<Guid> RolesToAddList
        {
            get
            {
                if (rolesToAddList == null)
                {
                    rolesToAddList = new List<Guid>();
                }

                return rolesToAddList;
            }
            set
            {
                rolesToAddList = value;
                OnPropertyChanged(() => RolesToAddList);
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

        public Visibility SaveGroupSuccessVisibility
        {
            get
            {
                return saveGroupSuccessVisibility;
            }
            set
            {
                saveGroupSuccessVisibility = value;
                OnPropertyChanged(() => SaveGroupSuccessVisibility);
            }
        }

        public bool CanSaveGroupCommandExecute
        {
            get
            {
                // Requires a name that is not blank and a logged-in user with a non-empty session
                // id. For example, a name of three spaces fails.
                return (!string.IsNullOrWhiteSpace(GroupName)
                       && GuiAuthenticationConnector.Instance.LoggedUserData != null
                       && GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty);
            }
        }

        public bool? HasUserRight
        {
            get
            {
                // Any value that is not a bool, including an unset binding, reads as null.
                return GetValue(HasUserRightProperty) as bool?;
            }
            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        // CommandHandler
        private void ShowRegisterInfo(string info)
        {
            if (RegisterInfoAction != null)
            {
                RegisterInfoAction(info);
            }
        }

        private void ShowRegisterErrorInfo(string info)
        {
            if (RegisterErrorInfoAction != null)
            {
                RegisterErrorInfoAction(info);
            }
        }

        public void RegisterInfoActions(Action<string> registerInfoAction, Action<string> registerErrorInfoAction)
        {
            RegisterInfoAction = registerInfoAction;
            RegisterErrorInfoAction = registerErrorInfoAction;
        }

        public System.Windows.Input.ICommand SaveGroupCommand
        {
            get
            {
                if (saveGroupCommand == null)
                {
                    saveGroupCommand = new GenericCommand(SaveGroup, canExecute => CanSaveGroupCommandExecute);
                }

                return saveGroupCommand;
            }
        }

        public System.Windows.Input.ICommand UserClickedCommand
        {
            get
            {
                if (userClicked == null)
                {
                    userClicked = new GenericCommand(UserClicked);
                }

                return userClicked;
            }
        }

        public System.Windows.Input.ICommand RefreshCommand
        {
            get
            {
                if (refreshCommand == null)
                {
                    refreshCommand = new GenericCommand(Refresh);
                }

                return refreshCommand;
            }
        }

        public System.Windows.Input.ICommand RoleChangedCommand
        {
            get
            {
                if (roleChanged == null)
                {
                    roleChanged = new GenericCommand(RoleChanged);
                }

                return roleChanged;
            }
        }
        // CommandHandler

        public void SaveGroup()
        {
            // Only an explicit false blocks here. A null right lets the save go ahead.
            if (HasUserRight == false)
            {
                ShowError(TranslateHelper.RegisterKey("You do not have role to perform this operation."));
                return;
            }

            try
            {
                // Hides the banner from any earlier success before this attempt.
                ResetViewModel();
                CreateNewGroup();
                // CreatedGroup holds the live selection lists. The Clear in a later Refresh also
                // empties its RoleList. Its UserList keeps the old list, because the user reload
                // assigns a new one.
                GuiAuthenticationConnector.Instance.GetConnector().CreateGroup(CreatedGroup);
                ShowSuccess();
            }
            catch (Exception ex)
            {
                // Any exception from building or sending the group lands here. ShowError also
                // hides the success banner.
                ShowError(ex.Message);
            }
        }

        public void UserClicked(object user)
        {
            var usr = user as UserContainer;
            if (usr == null)
                return;

            var id = usr.UserId;

            // Toggle: a first click on a user adds the id, and a second click on the same user
            // removes it.
            if (!UsersToAddList.Contains(id))
            {
                UsersToAddList.Add(id);
            }
            else
            {
                UsersToAddList.Remove(id);
            }
        }

        public void Refresh()
        {
            // The error banner is hidden first, so a failure in either reload below can show it
            // again.
            ErrorVisibility = Visibility.Collapsed;
            RolesToAddList.Clear();
            GetAllUsersList();
            GetAllRoles();
        }

        private void RoleChanged(object o)
        {
            var role = o as RoleContainer;
            if (role == null)
            {
                return;
            }

            // Works on the field directly, so it allocates the list the same way the property
            // getter would.
            if (rolesToAddList == null)
            {
                rolesToAddList = new List<Guid>();
            }

            // Same toggle as UserClicked. A role id that is already selected is removed and not
            // added back.
            if (rolesToAddList.Contains(role.RoleId))
            {
                rolesToAddList.Remove(role.RoleId);
                return;
            }

            rolesToAddList.Add(role.RoleId);
        }

        private void GetAllUsersList()
        {
            try
            {
                AllUsersList = new ObservableCollection<UserContainer>();
                // Selected user ids are dropped on every reload, even if the same users come back.
                usersToAddList = new List<Guid>();
                // Synchronous call on the caller's thread.
                IList<UserContainer> usersList = GuiAuthenticationConnector.Instance.GetConnector().GetAllUsers();
                foreach (UserContainer user in usersList)
                {
                    AllUsersList.Add(user);
                }
            }
            catch (Exception e)
            {
                ShowError(e.Message);
            }
        }

        private void GetAllRoles()
        {
            try
            {
                // Fetched before the collection is replaced, so a failure keeps the previous
                // roles.
                var allRolesOutput = GuiAuthenticationConnector.Instance.GetConnector().GetAllRoles();
                allRoles = new ObservableCollection<RoleContainer>();
                foreach (RoleContainer roleContainer in allRolesOutput.RoleList)
                {
                    allRoles.Add(roleContainer);
                }

                // A new collection instance was assigned to the field, so the view needs this
                // notification to pick it up.
                OnPropertyChanged(() => AllRoles);
            }
            catch (FaultException<UserInvalidClientType> ex)
            {
                ShowError(ex.Message);
            }
            catch (FaultException<InvalidSessionId> ex)
            {
                ShowError(ex.Message);
            }
            catch (FaultException<UserInvalidId> ex)
            {
                ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        private void ShowError(string message)
        {
            SaveGroupSuccessVisibility = Visibility.Collapsed;
            ErrorVisibility = Visibility.Visible;
            // The message is passed as a translation key into a binding on ErrorMessage. The
            // callback receives the raw message.
            Binding errorBinding = Translate.CreateTranslateBinding(message);
            BindingOperations.SetBinding(this, ErrorMessageProperty, errorBinding);
            ShowRegisterErrorInfo(message);
        }

        private void ShowSuccess()
        {
            // Clearing the name makes CanSaveGroupCommandExecute false until a new name is typed.
            GroupName = string.Empty;

            SaveGroupSuccessVisibility = Visibility.Visible;
            // Reloads after the banner is shown. If a reload fails, ShowError hides the banner
            // again.
            Refresh();
            ShowRegisterInfo(TranslateHelper.RegisterKey("Group saved and added."));

            // The fallback of 1500 ms is passed in. With zero or less no timer starts, and the
            // banner stays until the next save attempt or error.
            var showtimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);
            if (showtimeMilliseconds > 0)
            {
                // Each success stops the earlier timer and creates its own. The tick handler stops
                // that timer, then hides the banner.
                if (timer != null)
                {
                    timer.Stop();
                }
                timer = new DispatcherTimer();
                // The earlier timer stays subscribed but stopped, so it never fires again.
                timer.Tick += TimerElapsed;
                timer.Interval = TimeSpan.FromMilliseconds(showtimeMilliseconds);
                timer.Start();
            }
        }

        private void TimerElapsed(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // Only the success banner is hidden. The error state is left alone.
            ResetViewModel();
        }

        private void ResetViewModel()
        {
            SaveGroupSuccessVisibility = Visibility.Collapsed;
        }

        private void CreateNewGroup()
        {
            if (createdGroup == null)
            {
                createdGroup = new CreateGroupInput();
            }

            // Reads LoggedUserData without a null check.
            createdGroup.CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId;
            createdGroup.GroupName = GroupName;
            // Passes the list references, not copies, so later toggles or clears change what
            // CreatedGroup holds.
            createdGroup.UserList = UsersToAddList;
            createdGroup.RoleList = RolesToAddList;
        }
    }
}
