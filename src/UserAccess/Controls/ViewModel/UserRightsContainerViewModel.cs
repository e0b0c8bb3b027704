/*
 * Combines three child view models for one user: personal data, group membership, and the settings
 * in ModifyUserViewModel. Their info and error messages are collected into two growing strings.
 * SaveUserData either creates the user, when its id is still empty, or runs each child's save
 * command in a fixed order and then calls RefreshParent. SelectedUser must be set before the
 * IsUserAdded-based properties or any save are used. ResetViewModel passes it to the children and
 * raises the notifications that depend on it. RefreshParent must be assigned before a save reaches
 * it, because it is called without a null check.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.ServiceModel;

using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Security.Domains;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Presentation.Translation;

using Belvatia.MelriRio.Common.Contract.ShiftManagement;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class UserRightsContainerViewModel : BasePropertyChanged
    {
        /// <summary>
        /// Called after a successful create or save so the owner can reload its data.
        /// </summary>
        private Action refreshParent;
        private UserContainer selectedUser;
        private ICommand saveUserDataCommand;
        private UserPersonalDataViewModel userPersonalDataViewModel = new UserPersonalDataViewModel();
        private ChangeUserGroupsViewModel changeUserGroupsViewModel = new ChangeUserGroupsViewModel();
        private ModifyUserViewModel modifyUserViewModel = new ModifyUserViewModel();
        private string registerInfo = String.Empty;
        private string registerErrorInfo = String.Empty;

        /// <summary>
        /// Bound to the UserPersonalData right. Null leaves saving allowed, and only false blocks
        /// it.
        /// </summary>
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(UserRightsContainerViewModel));

        public UserRightsContainerViewModel()
        {
            Binding hasUserRightBinding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.UserPersonalData);
            BindingOperations.SetBinding(this, UserRightsContainerViewModel.HasUserRightProperty, hasUserRightBinding);

            // Each child's messages end up in this object's two strings, so one place shows all
            // results of a save.
            modifyUserViewModel.RegisterInfoAction = (info) => ShowRegisterInfo(info);
            modifyUserViewModel.RegisterErrorInfoAction = (errorInfo) => ShowRegisterErrorInfo(errorInfo);

            changeUserGroupsViewModel.RegisterInfoAction = (info) => ShowRegisterInfo(info);
            changeUserGroupsViewModel.RegisterErrorInfoAction = (errorInfo) => ShowRegisterErrorInfo(errorInfo);

            userPersonalDataViewModel.RegisterInfoAction = (info) => ShowRegisterInfo(info);
            userPersonalDataViewModel.RegisterErrorInfoAction = (errorInfo) => ShowRegisterErrorInfo(errorInfo);
        }

        public UserPersonalDataViewModel UserPersonalDataVm
        {
            get { return this.userPersonalDataViewModel; }
            set { this.userPersonalDataViewModel = value; }
        }

        public ChangeUserGroupsViewModel ChangeUserGroupsVm
        {
            get { return this.changeUserGroupsViewModel; }
            set { this.changeUserGroupsViewModel = value; }
        }

        public ModifyUserViewModel ModifyUserVm
        {
            get { return this.modifyUserViewModel; }
            set { this.modifyUserViewModel = value; }
        }

        public string RegisterInfo
        {
            get { return this.registerInfo; }
            set 
            { 
                this.registerInfo = value;
                OnPropertyChanged(() => this.RegisterInfo); 
            }
        }

        public string RegisterErrorInfo
        {
            get { return this.registerErrorInfo; }
            set
            {
                this.registerErrorInfo = value;
                OnPropertyChanged(() => this.RegisterErrorInfo);
            }
        }

        private void ShowRegisterInfo(string info)
        {
            // Messages accumulate, each translated and ended with a newline, until
            // ResetRegisterInfo clears them. Two infos A and B give "A\nB\n" in translated form.
            this.RegisterInfo = this.RegisterInfo + info.TranslateString() + "\n";
        }

        private void ShowRegisterErrorInfo(string errorInfo)
        {
            this.RegisterErrorInfo = this.RegisterErrorInfo + errorInfo.TranslateString() + "\n";
        }

        private void ResetRegisterInfo()
        {
            RegisterInfo = String.Empty;
            RegisterErrorInfo = String.Empty;
        }

        public UserContainer SelectedUser
        {
            get { return selectedUser; }
            // Stores the user without notifying and without updating the children; ResetViewModel
            // does both.
            set {  selectedUser = value; }
        }

        public bool? HasUserRight
        {
            get
            {
                return this.GetValue(HasUserRightProperty) as bool?;
            }

            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        public bool IsUserAdded
        {
            // An empty id marks a user that exists only in the UI and has not yet been created. A
            // null selectedUser makes this throw.
            get { return selectedUser.UserId != Guid.Empty; }
        }

        public Visibility IsUserAddedVisibility
        {
            get 
            {
                if (!IsUserAdded)
                    return Visibility.Hidden;

                return Visibility.Visible; 
            }
        }

        public Visibility IsUserNotAddedVisibility
        {
            get
            {
                if (!IsUserAdded)
                    return Visibility.Visible;

                return Visibility.Hidden;
            }
        }

        public System.Windows.FontWeight IsUserSavedFontWeight
        {
            get 
            {
                // Bold marks a user that is not yet saved.
                if (!IsUserAdded)
                    return FontWeights.Bold;

                return FontWeights.Normal;
            }
        }

        public ICommand SaveUserDataCommand
        {
            get
            {
                return saveUserDataCommand ??
                    (saveUserDataCommand = new GenericCommand(() => SaveUserData(), 
                        canExecute => CanChangeUserDataCommand));
            }
        }

        private bool CanChangeUserDataCommand
        {
            // Always true, so SaveUserDataCommand is never disabled by this test; rights are
            // checked inside SaveUserData.
            get { return true; }
        }

        public Action RefreshParent
        {
            get { return refreshParent; }
            set { refreshParent = value; }
        }

        public void SaveUserData()
        {
            if(this.HasUserRight != null && !(bool)this.HasUserRight)
            {
                ShowError("You do not have right to perform this operation.".RegisterKey());
                return;
            }

            try
            {
                // Clearing first means the strings show only the messages from this save.
                ResetRegisterInfo();

                //// First user must be added in order to manage him. 
                if (!IsUserAdded)
                {
                    CreateUser();
                }
                else
                {
                    // Order is groups, password, block state, active-to, then personal data. Each
                    // optional step runs only when its child reports it can. Personal data is
                    // always sent.
                    if (ChangeUserGroupsVm.CanSaveGroupsForUserExecute)
                        ChangeUserGroupsVm.SaveGroupsForUserCommand.Execute(null);

                    if (ModifyUserVm.CanChangeUserPasswordExecute)
                        ModifyUserVm.ChangeUserPasswordCommand.Execute(null);

                    if (ModifyUserVm.CanBlockUserExecute)
                    {                       
                        // IsUserBlocked is flipped before BlockUserCommand runs, so the command
                        // works with the inverted value.
                        ModifyUserVm.IsUserBlocked = !ModifyUserVm.IsUserBlocked;
                        ModifyUserVm.BlockUserCommand.Execute(null);
                    }

                    if (ModifyUserVm.CanChangeActiveToExecute)
                        ModifyUserVm.ChangeActiveToCommand.Execute(null);

                    UserPersonalDataVm.SaveUserPersonalDataCommand.Execute(null);

                    // Runs only after every step above succeeded; any exception skips it, and
                    // earlier steps stay done.
                    refreshParent();
                }
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Creates the user on the server from the selected user's name and the new password
        /// entered in ModifyUserVm. On success it clears both password fields and calls
        /// RefreshParent.
        /// </summary>
        public void CreateUser()
        {
            if (this.HasUserRight != null && !(bool)this.HasUserRight)
            {
                ShowError("You do not have right to perform this operation.".RegisterKey());
                return;
            }

            try
            {
                // Creation uses the password check from ModifyUserVm, and when that check fails
                // the message shown is that the passwords do not match.
                if (!ModifyUserVm.CanChangeUserPasswordExecute)
                {
                    ShowError("Password does not match.".RegisterKey());
                    return;
                }

                CreateUserInput input = new CreateUserInput();
                input.UserName = this.SelectedUser.UserName;
                input.UserPassword = ModifyUserVm.NewPassword;
                input.CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId;

                GuiAuthenticationConnector.Instance.GetConnector().CreateUser(input);

                ShowRegisterInfo("User saved.".RegisterKey());

                ModifyUserVm.NewPassword = String.Empty;
                ModifyUserVm.RepeatNewPassword = String.Empty;

                refreshParent();
            }
            catch (FaultException<Contract.Authentication.FaultInfos.UserInvalidLogin> ex)
            {
                ShowError(ex.Message);
            }
            catch (FaultException<Contract.Authentication.FaultInfos.UserInvalidPassword> ex)
            {
                ShowError(ex.Message);
            }
            catch (FaultException<FaultContract.InvalidSessionId> ex)
            {
                ShowError(ex.Message);
            }
            catch (FaultException ex)
            {
                ShowError(ex.Message);
            }
            catch (CommunicationObjectFaultedException ex)
            {
                ShowError(ex.Message);
            }
            catch (TimeoutException ex)
            {
                ShowError(ex.Message);
            }
            catch (CommunicationException ex)
            {
                ShowError(ex.Message);
            }
        }

        private void ShowError(string message)
        {
            // Errors only go into RegisterErrorInfo; there is no separate error flag here.
            ShowRegisterErrorInfo(message);
        }

        public void ResetViewModel()
        {
            // On change resets data because tabs on every change are revalidated ,
            // ""this.Dispatcher.Invoke" prevents conflict between threads when
            //  changing any of the user profiles.
            OnPropertyChanged(() => IsUserSavedFontWeight);
            OnPropertyChanged(() => IsUserAddedVisibility);
            OnPropertyChanged(() => IsUserNotAddedVisibility);

            // Dispatcher.Invoke runs the assignments on this object's dispatcher thread and waits
            // for them, so all three children have the new user when the method returns.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
           () =>
           {
               UserPersonalDataVm.Login = selectedUser;
               ChangeUserGroupsVm.SelectedUser = selectedUser;
               ModifyUserVm.Login = selectedUser;
           }));
        }
    }
}
