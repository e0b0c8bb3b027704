using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Data;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.FaultContract;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Security.Domains;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    /// <summary>
    /// Holds the view model for the user rights groups container.
    /// </summary>
    public class UserRightsGroupsContainerViewModel : BasePropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserRightsGroupsContainerViewModel"/> class.
        /// </summary>
        public UserRightsGroupsContainerViewModel()
        {
            // Bind the user right to the security domain
            Binding securityBinding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.UserPersonalData);
            // The security binding sets HasUserRightProperty directly, without going through the
            // HasUserRight setter. So no PropertyChanged for HasUserRight is raised when the right
            // changes.
            BindingOperations.SetBinding(this, HasUserRightProperty, securityBinding);

            // Both child view models write their messages into this container's texts. This is
            // wired only here, so instances assigned later through ModifyGroupVm or CreateGroupVm
            // are not connected.
            modifyGroupViewModel.RegisterInfoActions(ShowRegisterInfo, ShowRegisterErrorInfo);
            createGroupViewModel.RegisterInfoActions(ShowRegisterInfo, ShowRegisterErrorInfo);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The has user right property.
        /// </summary>
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(UserRightsGroupsContainerViewModel));

        private ModifyGroupViewModel modifyGroupViewModel = new ModifyGroupViewModel();
        /// <summary>
        /// Gets or sets the modify group view model.
        /// </summary>
        public ModifyGroupViewModel ModifyGroupVm
        {
            get
            {
                return modifyGroupViewModel;
            }

            set
            {
                modifyGroupViewModel = value;
            }
        }

        private CreateGroupViewModel createGroupViewModel = new CreateGroupViewModel();
        /// <summary>
        /// Gets or sets the create group view model.
        /// </summary>
        public CreateGroupViewModel CreateGroupVm
        {
            get
            {
                return createGroupViewModel;
            }

            set
            {
                createGroupViewModel = value;
            }
        }

        private string registerInfo = string.Empty;
        /// <summary>
        /// Gets or sets the register info.
        /// </summary>
        public string RegisterInfo
        {
            get
            {
                return registerInfo;
            }

            set
            {
                registerInfo = value;
                OnPropertyChanged(() => RegisterInfo);
            }
        }

        private string registerErrorInfo = string.Empty;
        /// <summary>
        /// Gets or sets the register error info.
        /// </summary>
        public string RegisterErrorInfo
        {
            get
            {
                return registerErrorInfo;
            }

            set
            {
                registerErrorInfo = value;
                OnPropertyChanged(() => RegisterErrorInfo);
            }
        }

        /// <summary>
        /// Shows the register info.
        /// </summary>
        /// <param name="info">The info.</param>
        private void ShowRegisterInfo(string info)
        {
            // Messages are appended one per line and translated. They pile up until
            // ResetRegisterInfo clears them at the start of a save.
            RegisterInfo = RegisterInfo + info.TranslateString() + "\n";
        }

        /// <summary>
        /// Shows the register error info.
        /// </summary>
        /// <param name="errorInfo">The error info.</param>
        private void ShowRegisterErrorInfo(string errorInfo)
        {
            RegisterErrorInfo = RegisterErrorInfo + errorInfo.TranslateString() + "\n";
        }

        /// <summary>
        /// Resets the register info.
        /// </summary>
        private void ResetRegisterInfo()
        {
            RegisterInfo = string.Empty;
            RegisterErrorInfo = string.Empty;
        }

        private GroupContainer selectedGroup;
        /// <summary>
        /// Gets or sets the currently selected group.
        /// </summary>
        public GroupContainer SelectedGroup
        {
            get
            {
                return selectedGroup;
            }

            set
            {
                selectedGroup = value;
                OnPropertyChanged(() => SelectedGroup);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has user right.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has user right; otherwise, <c>false</c>.
        /// </value>
        public bool? HasUserRight
        {
            get
            {
                // The property type is object. "as bool?" gives null when the value is unset or
                // not a bool, and null counts as allowed in the save checks.
                return GetValue(HasUserRightProperty) as bool?;
            }

            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is group added.
        /// </summary>
        /// <value>
        /// <c>true</c> if this group is added; otherwise, <c>false</c>.
        /// </value>
        public bool IsGroupAdded
        {
            get
            {
                // A GroupId of Guid.Empty marks a group that has not been saved yet. selectedGroup
                // must not be null here, or this throws.
                return selectedGroup.GroupId != Guid.Empty;
            }
        }

        /// <summary>
        /// Gets the visibility for a saved group.
        /// </summary>
        /// <value>
        ///  <c>Visible</c> if this group is saved; otherwise, <c>Hidden</c>.
        /// </value>
        public Visibility IsGroupAddedVisibility
        {
            get
            {
                if (IsGroupAdded)
                {
                    return Visibility.Visible;
                }

                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Gets the visibility for a group that is not saved.
        /// </summary>
        /// <value>
        ///  <c>Visible</c> if this group is not saved; otherwise, <c>Hidden</c>.
        /// </value>
        public Visibility IsGroupNotAddedVisibility
        {
            get
            {
                if (IsGroupAdded)
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the is group added font weight.
        /// </summary>
        /// <value>
        /// The is group added font weight.
        /// </value>
        public FontWeight IsGroupSavedFontWeight
        {
            // Unsaved groups are shown in bold.
            get
            {
                if (!IsGroupAdded)
                {
                    return FontWeights.Bold;
                }

                return FontWeights.Normal;
            }
        }

        private GenericCommand saveGroupDataCommand;
        /// <summary>
        /// Gets the save group data command.
        /// </summary>
        public System.Windows.Input.ICommand SaveGroupDataCommand
        {
            get
            {
                // Delegate the save group command
                if (saveGroupDataCommand == null)
                {
                    // The canExecute is always true, so the command never disables itself. Rights
                    // are checked inside SaveGroupData instead.
                    saveGroupDataCommand = new GenericCommand(SaveGroupData, canExecute => CanChangeGroupDataCommand);
                }

                return saveGroupDataCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can change group data command.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can change group data command; otherwise, <c>false</c>.
        /// </value>
        private bool CanChangeGroupDataCommand
        {
            get
            {
                return true;
            }
        }

        private Action refreshParent;
        /// <summary>
        /// Gets or sets the delegate for refreshing the parent.
        /// </summary>
        public Action RefreshParent
        {
            get
            {
                return refreshParent;
            }

            set
            {
                refreshParent = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Saves the group data.
        /// </summary>
        public void SaveGroupData()
        {
            // Only an explicit false blocks the save. An unknown (null) right lets it continue.
            if (HasUserRight != null && !(HasUserRight.Value))
            {
                ShowError("You do not have right to perform this operation.".RegisterKey());
                return;
            }

            // Any exception here, including one from RefreshParent being unassigned, is written to
            // RegisterErrorInfo and does not propagate.
            try
            {
                // Reset info
                ResetRegisterInfo();

                // A new group is created. An existing one is updated only if ModifyGroupVm allows
                // it. Either way the parent is refreshed and the view model reset.
                if (!IsGroupAdded)
                {
                    CreateGroup();
                }
                else if (ModifyGroupVm.CanUpdateGroupExecute)
                {
                    ModifyGroupVm.UpdateGroupCommand.Execute(null);
                }

                // Refresh the parent
                refreshParent();

                ResetViewModel();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Creates the group.
        /// </summary>
        public void CreateGroup()
        {
            // The rights check is repeated because CreateGroup is public and can be called without
            // SaveGroupData.
            if (HasUserRight != null && !(HasUserRight.Value))
            {
                ShowError("You do not have right to perform this operation.".RegisterKey());
                return;
            }

            // The catch order is required. The FaultException<T> types come before FaultException,
            // and CommunicationObjectFaultedException comes before CommunicationException, its
            // base. Every case only shows the message.
            try
            {
                // The name comes from ModifyGroupVm's selection if there is one. Otherwise
                // SelectedGroup is used, and it must then be non-null.
                if (ModifyGroupVm != null && ModifyGroupVm.SelectedGroup != null)
                {
                    CreateGroupVm.GroupName = ModifyGroupVm.SelectedGroup.GroupName;
                }
                else
                {
                    CreateGroupVm.GroupName = SelectedGroup.GroupName;
                }

                if (CreateGroupVm.CanSaveGroupCommandExecute)
                {
                    CreateGroupVm.SaveGroupCommand.Execute(null);
                }
            }
            catch (FaultException<UserInvalidLogin> ex)
            {
                ShowError(ex.Message);
            }
            catch (FaultException<UserInvalidPassword> ex)
            {
                ShowError(ex.Message);
            }
            catch (FaultException<InvalidSessionId> ex)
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

        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="message">The message.</param>
        private void ShowError(string message)
        {
            ShowRegisterErrorInfo(message);
        }

        /// <summary>
        /// Reloads the view model.
        /// </summary>
        public void ResetViewModel()
        {
            // These values are computed from selectedGroup, and the SelectedGroup setter does not
            // announce them. They are raised here so the view reads them again.
            OnPropertyChanged(() => IsGroupSavedFontWeight);
            OnPropertyChanged(() => IsGroupAddedVisibility);
            OnPropertyChanged(() => IsGroupNotAddedVisibility);
            // This hands the current group to ModifyGroupVm so that it edits the same group.
            ModifyGroupVm.SelectedGroup = selectedGroup;
        }

        #endregion Methods
    }
}
