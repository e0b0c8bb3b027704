/*
 * Edits one selected group through the authentication connector. Selecting a group loads its roles
 * and clears pending role toggles. RoleChangedCommand collects toggles in a list;
 * UpdateGroupCommand sends that list and then the group's name and description; DeleteGroupCommand
 * removes the group and clears the selection. Both commands first honour HasUserRight, which is
 * bound to the ModifyGroup security domain. Outcomes reach the view through the visibility
 * properties and ErrorMessage, and reach the host through optional callbacks; a DispatcherTimer
 * hides the success banner after a configured time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Security.Domains;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Presentation.Translation;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class ModifyGroupViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        #region fields

        /// <summary>
        /// The timer of the latest success banner; each success replaces it.
        /// </summary>
        private DispatcherTimer timer;
        private GroupContainer selectedGroup;
        /// <summary>
        /// Null until the first load; the AllRoles getter loads on demand.
        /// </summary>
        private GetGroupRolesOutput allRoles;

        private GenericCommand deleteGroupCommand;
        private GenericCommand updateGroupCommand;

        /// <summary>
        /// Null until the first role is toggled. RoleChanged adds or removes entries; a group
        /// selection or a sent role change empties it again.
        /// </summary>
        private List<RoleContainer> rolesToAddList;

        /// <summary>
        /// Optional host callbacks, set directly or through RegisterInfoActions; a null one is
        /// skipped.
        /// </summary>
        public Action<string> RegisterInfoAction;
        public Action<string> RegisterErrorInfoAction;

        #endregion

        #region properties

        /// <summary>
        /// A dependency property, so it can hold a binding instead of fixed text.
        /// </summary>
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(object), typeof(ModifyGroupViewModel));
        /// <summary>
        /// Typed object, so HasUserRight reads null while the binding has no boolean value.
        /// </summary>
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(ModifyGroupViewModel));

        private Visibility errorVisibility = Visibility.Collapsed;
        private Visibility deleteGroupSuccessVisibility = Visibility.Collapsed;

        public GroupContainer SelectedGroup
        {
            get { return selectedGroup; }
            // Picking a group reloads its roles, drops the role toggles of the earlier group and
            // hides any earlier error. A null group gets an empty role set.
            set
            {
                selectedGroup = value;
                OnPropertyChanged(() => this.SelectedGroup);
                // GetAllRoles catches its own failures, so the toggles are cleared even when
                // loading throws.
                GetAllRoles();
                ClearChangedRolesInput();
            }
        }

        public GetGroupRolesOutput AllRoles
        {
            get
            {
                // A failed or null load leaves the field null, so each later read tries again.
                if (allRoles == null)
                {
                    GetAllRoles();
                }
                return allRoles;
            }
            set
            {
                allRoles = value;
                OnPropertyChanged(() => this.AllRoles);
            }
        }

        public object ErrorMessage { get { return GetValue(ErrorMessageProperty); } set { SetValue(ErrorMessageProperty, value); } }

        public Visibility ErrorVisibility
        {
            get { return errorVisibility; }
            set
            {
                errorVisibility = value;
                OnPropertyChanged(() => this.ErrorVisibility);
            }
        }

        public Visibility DeleteGroupSuccessVisibility
        {
            get { return deleteGroupSuccessVisibility; }
            set
            {
                deleteGroupSuccessVisibility = value;
                OnPropertyChanged(() => this.DeleteGroupSuccessVisibility);
            }
        }

        public bool CanDeleteGroupExecute
        {
            get
            {
                // Needs a logged user with a non-empty session and any selected group.
                return (GuiAuthenticationConnector.Instance.LoggedUserData != null &&
                        GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty &&
                        SelectedGroup != null);
            }
        }

        public bool CanUpdateGroupExecute
        {
            get
            {
                // Adds a name and id check to the delete rule; for example, a selected group with
                // an empty GroupName keeps the command disabled.
                return  (GuiAuthenticationConnector.Instance.LoggedUserData != null &&
                        GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty &&
                        SelectedGroup != null && 
                        !String.IsNullOrEmpty(SelectedGroup.GroupName) && 
                        SelectedGroup.GroupId != Guid.Empty);
            }
        }

        /// <summary>
        /// Reading this needs a logged user and a selected group; GroupRolesList is null when no
        /// role was toggled since the last clear.
        /// </summary>
        public ChangeGroupRolesInput ChangedRolesInput
        {
            get
            {
                ChangeGroupRolesInput input = new ChangeGroupRolesInput()
                {
                    GroupRolesList = rolesToAddList,
                    CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
                    EntityId = SelectedGroup.GroupId
                };
                return input;
            }
        }

        public bool? HasUserRight
        {
            get
            {
                // The as cast yields null for a missing or non-boolean value, and the commands
                // treat null as allowed.
                return GetValue(HasUserRightProperty) as bool?;
            }
            set
            {
                SetValue(HasUserRightProperty, value);
                // Raises the class's own change notice besides the dependency property's.
                OnPropertyChanged(() => this.HasUserRight);
            }
        }

        #endregion

        #region constructor

        public ModifyGroupViewModel()
        {
            Binding hasUserRightBinding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.GroupsManagement.ModifyGroup);
            BindingOperations.SetBinding(this, ModifyGroupViewModel.HasUserRightProperty, hasUserRightBinding);
        }

        #endregion

        #region methods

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

        /// <summary>
        /// Replaces both callbacks; passing null silences one.
        /// </summary>
        public void RegisterInfoActions(Action<string> registerInfoAction, Action<string> registerErrorInfoAction)
        {
            this.RegisterInfoAction = registerInfoAction;
            this.RegisterErrorInfoAction = registerErrorInfoAction;
        }

        #endregion

        #region command properties

        public ICommand DeleteGroupCommand { get { return deleteGroupCommand ?? (deleteGroupCommand = new GenericCommand(DeleteGroup, (canExecute) => this.CanDeleteGroupExecute)); } }
        public ICommand UpdateGroupCommand { get { return updateGroupCommand ?? (updateGroupCommand = new GenericCommand(UpdateGroup, (canExecute) => this.CanUpdateGroupExecute)); } }

        #endregion

        #region command methods

        private void DeleteGroup()
        {
            // Only an explicit false blocks: with no binding value, HasUserRight is null and the
            // delete goes on.
            if (this.HasUserRight.HasValue && this.HasUserRight.Value == false)
            {
                ShowError("You do not have role to perform this operation.".RegisterKey());
                return;
            }

            // Re-checks the can-execute rule, since Execute can be called without asking
            // CanExecute first.
            if (!CanDeleteGroupExecute)
            {
                ShowError("Cannot execute.".RegisterKey());
                return;
            }

            try
            {
                // Hides a success banner from an earlier run before the call.
                ResetViewModel();

                var authConnector = GuiAuthenticationConnector.Instance.GetConnector();

                StandardInput input = new StandardInput()
                {
                    CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
                    EntityId = this.SelectedGroup.GroupId
                };

                authConnector.DeleteGroup(input);

                ShowSuccessInfo();

                // Runs the SelectedGroup setter: the roles reset to an empty set and pending
                // toggles drop, while the success banner just shown stays visible.
                SelectedGroup = null;
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        private void UpdateGroup()
        {
            if (this.HasUserRight.HasValue && this.HasUserRight.Value == false)
            {
                ShowError("You do not have role to perform this operation.".RegisterKey());
                return;
            }

            try
            {
                // Roles go first. If that call throws, the name is not sent and the toggles are
                // kept; if the name call throws, the roles are already changed.
                this.ChangeGroupRoles();
                this.ChangeGroupName();

                ShowSuccessInfo();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        private void ChangeGroupRoles()
        {
            var authConnector = GuiAuthenticationConnector.Instance.GetConnector();
            
            authConnector.ChangeGroupRoles(ChangedRolesInput);
            // Cleared only after the call returns, so a failed send keeps the toggles for another
            // try.
            rolesToAddList = null;
        }

        private void ChangeGroupName()
        {
            var authConnector = GuiAuthenticationConnector.Instance.GetConnector();

            // Sends SelectedGroup's current name and description whether or not they changed.
            ChangeGroupNameInput input = new ChangeGroupNameInput()
            {
                CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
                EntityId = this.SelectedGroup.GroupId,
                GroupNewName = this.SelectedGroup.GroupName,
                GroupNewDescription = this.SelectedGroup.Description
            };
            authConnector.ChangeGroupName(input);
        }

        #endregion

        #region command properties

        private GenericCommand roleChanged;
        /// <summary>
        /// Has no can-execute rule; RoleChanged ignores any parameter that is not a RoleContainer.
        /// </summary>
        public ICommand RoleChangedCommand { get { return roleChanged ?? (roleChanged = new GenericCommand(RoleChanged)); } }

        #endregion

        #region command methods

        private void RoleChanged(object o)
        {
            RoleContainer role = o as RoleContainer;
            if (role == null)
            {
                return;
            }

            if (rolesToAddList == null)
            {
                rolesToAddList = new List<RoleContainer>();
            }

            // Each call flips one role, matched by Equals: toggling A, B, then A again leaves only
            // B pending.
            if (rolesToAddList.Contains(role))
            {
                rolesToAddList.Remove(role);
            }
            else
            {
                rolesToAddList.Add(role);
            }
        }

        #endregion

        private void ShowSuccessInfo()
        {
            // Success hides any shown error first.
            ErrorVisibility = Visibility.Collapsed;
            DeleteGroupSuccessVisibility = Visibility.Visible;
            ShowRegisterInfo("Group data changed.".RegisterKey());

            // Display time from configuration, with 1500 ms as the default passed to ReadInt; zero
            // or less starts no timer, so the banner stays until the next reset.
            int showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);

            if (showTimeMilliseconds > 0)
            {
                // Each success stops the timer started earlier and starts its own, so only the
                // latest banner's timer hides it.
                if (timer != null)
                {
                    // The old timer keeps its handler but, once stopped, never ticks.
                    timer.Stop();
                }
                timer = new DispatcherTimer();
                timer.Tick += new EventHandler(TimerElapsed);
                timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
                timer.Start();
            }
        }

        /// <summary>
        /// One-shot: the timer stops itself on its first tick.
        /// </summary>
        private void TimerElapsed(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();

            ResetViewModel();
        }

        private void ResetViewModel()
        {
            this.DeleteGroupSuccessVisibility = Visibility.Collapsed;
        }

        private void ShowError(string message)
        {
            DeleteGroupSuccessVisibility = Visibility.Collapsed;
            ErrorVisibility = Visibility.Visible;

            // ErrorMessage gets a binding built from the message, replacing any earlier one;
            // registered keys and raw exception texts both go this way.
            Binding errorBinding = message.CreateTranslateBinding();
            BindingOperations.SetBinding(this, ModifyGroupViewModel.ErrorMessageProperty, errorBinding);

            // The host callback gets the message string itself, not the binding.
            ShowRegisterErrorInfo(message);
        }

        /// <summary>
        /// Hides the error and drops the pending role toggles.
        /// </summary>
        private void ClearChangedRolesInput()
        {
            ErrorVisibility = Visibility.Collapsed;
            rolesToAddList = null;
        }

        private void GetAllRoles()
        {
            try
            {
                // A group with an empty GroupId is handled like no group and gets an empty role
                // set.
                if (SelectedGroup != null && SelectedGroup.GroupId != Guid.Empty)
                {
                    AllRoles = GuiAuthenticationConnector.Instance.GetConnector().GetGroupRoles(SelectedGroup.GroupId);
                }
                else
                {
                    AllRoles = new GetGroupRolesOutput();
                }
            }
            catch (Exception ex)
            {
                // On failure, AllRoles keeps its earlier value and the error is shown.
                ShowError(ex.Message);
            }
        }


        #region IRefreshableViewModel Members

        /// <summary>
        /// Refresh through the interface reloads the current group's roles and leaves pending
        /// toggles in place.
        /// </summary>
        void IRefreshableViewModel.Refresh()
        {
            Refresh();
        }
        
        private void Refresh()
        {
            GetAllRoles();
        }
        #endregion
    }
}
