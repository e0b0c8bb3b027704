/*
 * Backs the editor for a single role: it tracks the selected role, decides from the role's id
 * whether saving creates it or updates it, and hands the work to a create child view model or a
 * modify child view model. Both children report through two callbacks registered in the
 * constructor, which translate each message and append it as a line to RegisterInfo or
 * RegisterErrorInfo. A security binding feeds HasUserRight, which both SaveRoleData and CreateRole
 * check before acting. After a save the parent is refreshed through RefreshParent and the
 * role-state properties are raised again.
 */
#region Usings Directives

using System;


using System.Windows;
using System.Windows.Data;

using System.ServiceModel;
using System.Windows.Input;

using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.FaultContract;

using Belvatia.MelriRio.Common.Helper.Translation;

using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Security.Domains;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class UserRightsRolesContainerViewModel : BasePropertyChanged
    {
        #region Dependency properties

        /// <summary>
        /// Registered with type object; HasUserRight reads it back with an as-cast, so any value
        /// that is not a bool comes out as null.
        /// </summary>
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(UserRightsRolesContainerViewModel));

        #endregion

        #region Public Members

        public Action RefreshParent { get; set; }

        #endregion


        #region Private Members

        private RoleContainer selectedRole;

        /// <summary>
        /// Created with the instance; the constructor hooks up their message callbacks, and
        /// instances assigned later through ModifyRoleVm or CreateRoleVm do not get these hooks.
        /// </summary>
        private ModifyRoleViewModel modifyRoleViewModel = new ModifyRoleViewModel();
        private CreateRoleViewModel createRoleViewModel = new CreateRoleViewModel();

        private string registerInfo = String.Empty;
        private string registerErrorInfo = String.Empty;

        #endregion

        #region Public Constructor

        public UserRightsRolesContainerViewModel()
        {
            // HasUserRight follows the user's right on the UserPersonalData domain through this
            // binding rather than being set directly.
            Binding hasUserRightBinding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.UserPersonalData);
            BindingOperations.SetBinding(this, HasUserRightProperty, hasUserRightBinding);

            modifyRoleViewModel.RegisterInfoActions(ShowRegisterInfo, ShowRegisterErrorInfo);
            createRoleViewModel.RegisterInfoActions(ShowRegisterInfo, ShowRegisterErrorInfo);
        }

        #endregion

        #region Public Properties

        public ModifyRoleViewModel ModifyRoleVm
        {
            get { return modifyRoleViewModel; }
            set { modifyRoleViewModel = value; }
        }
        
        public CreateRoleViewModel CreateRoleVm
        {
            get { return createRoleViewModel; }
            set { createRoleViewModel = value; }
        }
        
        public string RegisterInfo
        {
            get { return registerInfo; }
            set
            {
                registerInfo = value;
                OnPropertyChanged(()=>RegisterInfo);
            }
        }
        
        public string RegisterErrorInfo
        {
            get { return registerErrorInfo; }
            set
            {
                registerErrorInfo = value;
                OnPropertyChanged(() => RegisterErrorInfo);
            }
        }

        #endregion

        #region Private Impl

        private void ShowRegisterInfo(string info)
        {
            // Appends rather than replaces: messages "a" then "b" leave the translated "a\nb\n"
            // until ResetRegisterInfo clears it.
            RegisterInfo = RegisterInfo + Translate.TranslateString(info) + "\n";
        }

        private void ShowRegisterErrorInfo(string errorInfo)
        {
            RegisterErrorInfo = RegisterErrorInfo + Translate.TranslateString(errorInfo) + "\n";
        }

        private void ResetRegisterInfo()
        {
            RegisterInfo = String.Empty;
            RegisterErrorInfo = String.Empty;
        }

        #endregion

        public RoleContainer SelectedRole
        {
            get { return selectedRole; }
            set
            {
                selectedRole = value;
                OnPropertyChanged(() => SelectedRole);
            }
        }

        public bool? HasUserRight
        {
            // Only an exact false blocks SaveRoleData and CreateRole; null, as when the binding
            // yields no bool, lets them proceed.
            get { return GetValue(HasUserRightProperty) as Nullable<bool>; }
            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        /// <summary>
        /// True, if role id is available.
        /// False if role is not available (so its a new one).
        /// </summary>
        public bool IsRoleAdded
        {
            get
            {
                // Reads selectedRole without a null check, so SelectedRole must be set before this
                // or any of the three display properties below is read; an empty id marks a role
                // that has not been stored yet.
                return selectedRole.RoleId != Guid.Empty;
            }
        }

        public Visibility IsRoleAddedVisibility
        {
            get
            {
                return IsRoleAdded ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility IsRoleNotAddedVisibility
        {
            get
            {
                return IsRoleAdded ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public FontWeight IsRoleSavedFontWeight
        {
            get
            {
                // Roles that are not stored yet are shown in bold.
                return IsRoleAdded ? FontWeights.Normal : FontWeights.Bold;
            }
        }

        #region CreateRole

        private GenericCommand saveRoleDataCommand;
        public ICommand SaveRoleDataCommand
        {
            get
            {
                if (saveRoleDataCommand == null)
                {
                    // CanChangeRoleDataCommand always returns true, so the command stays enabled
                    // and the rights check happens inside SaveRoleData.
                    saveRoleDataCommand = new GenericCommand(SaveRoleData, canExecute => CanChangeRoleDataCommand);
                }
                return saveRoleDataCommand;
            }
        }

        private bool CanChangeRoleDataCommand
        {
            
            get { return true; }
        }

        public void SaveRoleData()
        {
            if (HasUserRight == false)
            {
                ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }
            
            try
            {
                // Cleared before each attempt so that only messages from this save remain
                // afterwards.
                ResetRegisterInfo();
                if (IsRoleAdded == false)
                {
                    CreateRole();
                }
                else
                {
                    // When the modify view model reports it cannot update, nothing is sent, yet
                    // the parent is still refreshed below.
                    if (ModifyRoleVm.CanUpdateRoleExecute)
                    {
                        ModifyRoleVm.UpdateRoleCommand.Execute(null);
                    }
                }

                // The parent refresh comes first; ResetViewModel then raises the role-state
                // properties again and passes the role on to ModifyRoleVm.
                RefreshParent();
                ResetViewModel();
            }
            catch (Exception ex)
            {
                // Catches anything thrown above, including from RefreshParent or the child
                // commands, and appends its message as error text.
                ShowError(ex.Message);
            }

        }

        public void CreateRole()
        {
            if (HasUserRight == false)
            {
                ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }

            // The order of the catches below matters: FaultException and
            // CommunicationObjectFaultedException both derive from CommunicationException, so they
            // come before it, and the typed faults come before FaultException. Other exceptions
            // propagate; when called from SaveRoleData they land in its general catch.
            try
            {
                // The name comes from the modify view model's selected role when it has one,
                // otherwise from this view model's own role.
                if (ModifyRoleVm != null && ModifyRoleVm.SelectedRole != null)
                {
                    CreateRoleVm.RoleName = ModifyRoleVm.SelectedRole.RoleName;
                }
                else
                {
                    CreateRoleVm.RoleName = selectedRole.RoleName;
                }
                if (CreateRoleVm.CanSaveRoleCommandExecute)
                {
                    CreateRoleVm.SaveRoleCommand.Execute(null);
                }
            }
            catch (FaultException<UserInvalidLogin> UserInvalidLoginFaultException)
            {
                ShowError(UserInvalidLoginFaultException.Message);
            }
            catch (FaultException<UserInvalidPassword> UserInvalidPasswordFaultException)
            {
                ShowError(UserInvalidPasswordFaultException.Message);
            }
            catch (FaultException<InvalidSessionId> UserInvalidSessionIdFaultException)
            {
                ShowError(UserInvalidSessionIdFaultException.Message);
            }
            catch (FaultException faultException)
            {
                ShowError(faultException.Message);
            }
            catch (CommunicationObjectFaultedException communicationObjectFaultedException)
            {
                ShowError(communicationObjectFaultedException.Message);
            }
            catch (TimeoutException timeoutException)
            {
                ShowError(timeoutException.Message);
            }
            catch (CommunicationException communicationException)
            {
                ShowError(communicationException.Message);
            }
        }

        #endregion

        private void ShowError(string message)
        {
            // Errors go through the same translate-and-append path as the messages from the child
            // view models.
            ShowRegisterErrorInfo(message);
        }

        public void ResetViewModel()
        {
            OnPropertyChanged(() => IsRoleSavedFontWeight);
            OnPropertyChanged(() => IsRoleAddedVisibility);
            OnPropertyChanged(() => IsRoleNotAddedVisibility);

            // Gives the modify view model the current role, which CreateRole also prefers as the
            // source of the role name.
            ModifyRoleVm.SelectedRole = selectedRole;
        }
    }
}
