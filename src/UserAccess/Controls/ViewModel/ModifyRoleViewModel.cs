/*
 * Holds the state behind a role-editing screen. Selecting a role loads its rights from the
 * authentication connector, and the AllRights setter turns them into the checked ids of a lazily
 * built DomainsViewModel tree. UpdateRole sends only the rights whose checked state differs from
 * the loaded one, reloads them, and then sends the role's name and description. DeleteRole removes
 * the role and clears the selection. HasUserRight comes from a security binding, and only an
 * explicit false blocks an operation. Results appear as visibility flags and an ErrorMessage
 * binding, and are also forwarded to the optional RegisterInfoAction and RegisterErrorInfoAction
 * callbacks.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Security;
using Belvatia.MelriRio.Common.Security.Domains;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class ModifyRoleViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        public ModifyRoleViewModel()
        {
            // Ties HasUserRight to the ModifyRole right of the logged-in user, so it follows that
            // binding rather than being set by this class.
            Binding hasUserRightBinding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.RolesManagement.ModifyRole);
            BindingOperations.SetBinding(this, ModifyRoleViewModel.HasUserRightProperty, hasUserRightBinding);
        }

        /// <summary>
        /// Hides the success flag after the configured time; only the most recent timer is kept
        /// here.
        /// </summary>
        private DispatcherTimer timer;
        private RoleContainer selectedRole;
        private GetRoleRightsOutput allRights;
        private Visibility errorVisibility = Visibility.Collapsed;
        private Visibility deleteRoleSuccessVisibility = Visibility.Collapsed;
        private DomainsViewModel domains;
        private ICommand deleteRoleCommand;
        private ICommand updateRoleCommand;

        /// <summary>
        /// Optional callbacks that receive the raw message keys or exception texts shown by this
        /// view model; null means nothing is forwarded.
        /// </summary>
        public Action<string> RegisterInfoAction;
        public Action<string> RegisterErrorInfoAction;

        /// <summary>
        /// The value comes from a translation binding set in ShowError, not from plain assignment,
        /// so the text follows the active translation.
        /// </summary>
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(object), typeof(ModifyRoleViewModel));
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(ModifyRoleViewModel));

        public RoleContainer SelectedRole
        {
            get { return selectedRole; }

            // Order matters: hide the success flag, hide the error and drop the tree's pending
            // changes, then load the new role's rights (the AllRights setter then updates the
            // tree) and notify. An error from loading therefore stays shown, and no change made
            // for the earlier role is sent for this one.
            set 
            {
                selectedRole = value;

                ResetViewModel();

                ClearChangedRightsInput();

                GetAllRights();

                OnPropertyChanged(() => SelectedRole);
            }
        }

        public GetRoleRightsOutput AllRights
        {
            get
            {
                // A null field triggers a load. GetAllRights assigns through the setter, so by the
                // time UpdateDomainsCheckedRights reads this getter again the field is set and the
                // load does not repeat. If loading fails, the error is shown and null is returned.
                if (allRights == null)
                {
                    GetAllRights();
                }

                return allRights;
            }

            set
            {
                allRights = value;

                OnPropertyChanged(() => AllRights);

                // Runs after the notification so the tree's checked ids always match the rights
                // just stored.
                UpdateDomainsCheckedRights();
            }
        }

        public object ErrorMessage
        {
            get { return this.GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public Visibility ErrorVisibility
        {
            get
            {
                return this.errorVisibility;
            }

            set
            {
                this.errorVisibility = value;
                OnPropertyChanged(() => this.ErrorVisibility);
            }
        }

        public Visibility DeleteRoleSuccessVisibility
        {
            get
            {
                return this.deleteRoleSuccessVisibility;
            }

            set
            {
                this.deleteRoleSuccessVisibility = value;
                OnPropertyChanged(() => this.DeleteRoleSuccessVisibility);
            }
        }

        public bool CanDeleteRoleExecute
        {
            get
            {
                // A missing logged user or an empty session id disables deletion, as does having
                // no role selected.
                return GuiAuthenticationConnector.Instance.LoggedUserData != null
                    && GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty
                    && SelectedRole != null;
            }
        }

        public bool CanUpdateRoleExecute
        {
            get
            {
                // Updating also needs the selected role to have a non-empty name and a real id. A
                // role with an empty id counts as not saved and cannot be updated.
                return GuiAuthenticationConnector.Instance.LoggedUserData != null
                    && GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty
                    && SelectedRole != null
                    && !String.IsNullOrEmpty(SelectedRole.RoleName)
                    && SelectedRole.RoleId != Guid.Empty;
            }
        }

        public ChangeRoleRightsInput ChangedRightsInput
        {
            get
            {
                ChangeRoleRightsInput changeRoleRightInput = new ChangeRoleRightsInput();

                // Only toggled rights are sent. For example, if 2 of 10 rights were toggled, the
                // dictionary holds 2 entries. Each entry is keyed by id, name and parent path, and
                // its value is the new checked state.
                changeRoleRightInput.RoleRightsList = this.Domains.AllRights
                    .Where(r => r.IsDifferentFromOriginal)
                    .ToDictionary(r => new RightContainer(r.Id, r.Name, r.Parent.Path), r => r.IsChecked);

                // Reads the session and SelectedRole without null checks; UpdateRoleCommand pairs
                // UpdateRole with CanUpdateRoleExecute as its can-execute test.
                changeRoleRightInput.CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId;

                changeRoleRightInput.EntityId = SelectedRole.RoleId;

                return changeRoleRightInput;
            }
        }

        public DomainsViewModel Domains
        {
            get
            {
                // The first access asks the connector for the dynamic domain list, and later
                // accesses reuse the same tree until the setter replaces it.
                if (this.domains == null)
                {
                    IDomain dynamicDomains = DomainHelper.GetDynamicDomains(GuiAuthenticationConnector.Instance.GetConnector());
                    this.domains = new DomainsViewModel(dynamicDomains);
                }

                return this.domains;
            }

            set
            {
                this.domains = value;
                OnPropertyChanged(() => Domains);
            }
        }

        public bool? HasUserRight
        {
            get
            {
                // Any value that is not a bool, including an unset binding, reads as null.
                return this.GetValue(HasUserRightProperty) as bool?;
            }

            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        public ICommand DeleteRoleCommand
        {
            get
            {
                // The command is created once and cached, so bindings always see the same
                // instance.
                return this.deleteRoleCommand ??
                    (this.deleteRoleCommand = new GenericCommand(() => DeleteRole(),
                        canExecute => CanDeleteRoleExecute));
            }
        }

        public ICommand UpdateRoleCommand
        {
            get
            {
                return this.updateRoleCommand ??
                    (this.updateRoleCommand = new GenericCommand(() => UpdateRole(),
                        canExecute => CanUpdateRoleExecute));
            }
        }

        private void DeleteRole()
        {
            // Null means the right is still unknown and does not block; only an explicit false
            // stops the call.
            if (this.HasUserRight != null && !(bool)this.HasUserRight)
            {
                ShowError("You do not have right to perform this operation.".RegisterKey());
                return;
            }

            // Checked again here because the method can be reached without going through the
            // command's can-execute test.
            if (!CanDeleteRoleExecute)
            {
                ShowError("Cannot execute.".RegisterKey());
                return;
            }

            try
            {
                // Hides any earlier success flag before the server call, so a failure does not
                // leave an old success showing.
                ResetViewModel();

                AuthenticationConnector connector = GuiAuthenticationConnector.Instance.GetConnector();

                StandardInput standardInput = new StandardInput();
                standardInput.CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId;
                standardInput.EntityId = this.SelectedRole.RoleId;
                // Any exception from the connector lands in the catch below, and the selection is
                // then kept.
                connector.DeleteRole(standardInput);

                // Clearing the selection goes through the setter, which loads an empty rights set
                // and resets the tree. It also hides the success flag, so success is shown after.
                SelectedRole = null;

                ShowSuccessInfo();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        private void UpdateRole()
        {
            if (this.HasUserRight != null && !(bool)this.HasUserRight)
            {
                ShowError("You do not have right to perform this operation.".RegisterKey());
                return;
            }

            try
            {
                // Rights go first, then the name. If the rights call throws, the name change is
                // not sent and the error is shown instead.
                ResetViewModel();

                ChangeRoleRights();

                ChangeRoleName();

                ShowSuccessInfo();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        private void ChangeRoleRights()
        {
            // The tree is read at the moment of the call, so pending checkbox changes are what get
            // sent.
            GuiAuthenticationConnector.Instance.GetConnector().ChangeRoleRights(this.ChangedRightsInput);

            // The sent rights are now the saved ones; later changes are measured from them.
            GetAllRights();
        }

        private void ChangeRoleName()
        {
            AuthenticationConnector connector = GuiAuthenticationConnector.Instance.GetConnector();
            ChangeRoleNameInput input = new ChangeRoleNameInput();

            input.CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId;
            input.EntityId = this.SelectedRole.RoleId;
            // Name and description are whatever the SelectedRole object holds at this moment,
            // including edits bound to it.
            input.RoleNewName = this.SelectedRole.RoleName;
            input.RoleNewDescription = this.SelectedRole.Description;

            connector.ChangeRoleName(input);
        }

        private void ShowSuccessInfo()
        {
            ErrorVisibility = Visibility.Collapsed;
            // The error flag is hidden first so success and error are never both visible.
            DeleteRoleSuccessVisibility = Visibility.Visible;

            ShowRegisterInfo("Role modified.".RegisterKey());

            // The display time comes from app config, with 1500 passed as the default. With 1500,
            // the flag hides about 1.5 s later. Zero or less starts no timer, and the flag stays
            // until the next reset.
            int showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);
            if (showTimeMilliseconds > 0)
            {
                // A new timer is created on every success, and the earlier one is stopped first.
                if (this.timer != null)
                {
                    // Without this stop, a timer left from an earlier success could hide the newer
                    // flag before its full time had passed.
                    this.timer.Stop();
                }
                this.timer = new DispatcherTimer();
                // Handler and interval are set before Start so the first tick already calls
                // TimerElapsed.
                this.timer.Tick += new EventHandler(this.TimerElapsed);
                this.timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
                this.timer.Start();
            }
        }

        /// <summary>
        /// Stops the sender so each timer fires only once.
        /// </summary>
        private void TimerElapsed(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // Only the success flag is hidden; an error shown meanwhile stays visible.
            ResetViewModel();
        }

        private void ResetViewModel()
        {
            DeleteRoleSuccessVisibility = Visibility.Collapsed;
        }

        private void ShowError(string message)
        {
            // The success flag is hidden so an error never shows together with an earlier success.
            DeleteRoleSuccessVisibility = Visibility.Collapsed;
            ErrorVisibility = Visibility.Visible;

            // The message may be a registered key or a raw exception text; both go through the
            // translation binding.
            Binding messageBinding = Translate.CreateTranslateBinding(message);
            BindingOperations.SetBinding(this, ModifyRoleViewModel.ErrorMessageProperty, messageBinding);

            // The untranslated message is forwarded, so the receiver does its own translation.
            ShowRegisterErrorInfo(message);
        }

        /// <summary>
        /// Hides the error flag and resets the tree to its saved rights, dropping pending changes.
        /// </summary>
        private void ClearChangedRightsInput()
        {
            ErrorVisibility = Visibility.Collapsed;
            // Uses the field, not the Domains property, so a reset never builds the tree and
            // fetches domains just to clear it.
            if (this.domains != null)
            {
                this.domains.UpdateRootCheckedState();
            }
        }

        private void GetAllRights()
        {
            try
            {
                // No role, or a role with an empty id, loads an empty rights set, which resets the
                // tree to nothing checked.
                if (SelectedRole != null && SelectedRole.RoleId != Guid.Empty)
                {
                    AuthenticationConnector connector = GuiAuthenticationConnector.Instance.GetConnector();
                    StandardInput input = new StandardInput();
                    input.EntityId = this.SelectedRole.RoleId;
                    input.CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId;

                    AllRights = connector.GetRoleRights(input);
                }
                else
                {
                    AllRights = new GetRoleRightsOutput();
                }
            }
            catch (Exception ex)
            {
                // On failure AllRights keeps its previous value, so the tree still shows the
                // earlier rights.
                ShowError(ex.Message);
            }
        }

        private void UpdateDomainsCheckedRights()
        {
            // Keeps the ids of rights marked true. For example, {A:true, B:false, C:true} gives
            // [A's id, C's id].
            this.Domains.CheckedRightsId = this.AllRights.RoleRightCollection
                .Where(r => r.Value)
                .Select(r => r.Key.RightId)
                .ToList();

            // Recomputes the tree from the new id list.
            this.Domains.UpdateRootCheckedState();
        }

        private void ShowRegisterInfo(string info)
        {
            // Forwarding is skipped when no callback is set.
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

        public void RegisterInfoActions(Action<string> registerInfoAction,
            Action<string> registerErrorInfoAction)
        {
            // Replaces both callbacks; passing null turns forwarding off.
            RegisterInfoAction = registerInfoAction;
            RegisterErrorInfoAction = registerErrorInfoAction;
        }

        void IRefreshableViewModel.Refresh()
        {
            // Reloads the selected role's rights from the server without clearing pending tree
            // changes first.
            GetAllRights();
        }
    }
}
