/*
 * Lets a user with the right permission change the group memberships of a selected user and shows
 * whether the change worked. Choosing a user clears earlier feedback and the pending toggles, then
 * loads that user's groups from the authentication service. Each toggle command adds or removes a
 * group in a pending list. The save command sends only that list. A success shows a message that a
 * DispatcherTimer hides after a configured time. Errors and the permission flag are dependency
 * properties filled through bindings, so the class has to be a DependencyObject. Optional
 * callbacks receive each info and error text as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.FaultContract;
using Belvatia.MelriRio.Common.Helper;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Security.Domains;
using System.ServiceModel;
using Belvatia.MelriRio.Common.Contract.Device;
using Translate = Belvatia.MelriRio.Common.Presentation.Translation.Translate;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class ChangeUserGroupsViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        private UserContainer selectedUser;
        private GenericCommand groupChanged;
        private GenericCommand saveGroupsForUser;
        /// <summary>
        /// Holds the groups toggled since the last successful save or change of user. Toggling a
        /// group twice removes it again, so only groups toggled an odd number of times are sent as
        /// UserGroupList.
        /// </summary>
        private List<GroupContainer> changedGroups = new List<GroupContainer>();
        private DispatcherTimer timer;
        private Visibility errorVisibility = Visibility.Collapsed;
        private Visibility successVisibility = Visibility.Collapsed;

        /// <summary>
        /// ErrorMessage is a dependency property so that ShowError can bind it to a translation
        /// binding instead of storing a plain string.
        /// </summary>
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(object), typeof(ChangeUserGroupsViewModel));
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(ChangeUserGroupsViewModel));

        public ChangeUserGroupsViewModel()
        {
            // user right query will not await user right loading, user right will be available when the user goes to the view
            var binding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.ChangeUserGroups);
            // HasUserRight gets its value from this binding, not from the setter, and stays null
            // until the binding delivers a value.
            BindingOperations.SetBinding(this, HasUserRightProperty, binding);
        }

        #region private methods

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

        private void SaveGroupsForUser()
        {
            // Only an explicit false stops the save. A null value, meaning the right is not loaded
            // yet, lets the save go on.
            if (HasUserRight == false)
            {
                ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }

            try
            {
                // Hides any earlier outcome and stops a pending hide timer before the new call.
                ResetViewModel();

                // Only the toggled groups are sent, not the full list. For example, toggling A,
                // then B, then A again sends just [B].
                var changeUserGroupsInput = new ChangeUserGroupsInput
                    {
                        CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
                        UserId = SelectedUser.UserId,
                        UserGroupList = changedGroups,
                    };

                // The service call runs synchronously on the calling thread, and any exception
                // skips ShowSuccessInfo.
                GuiAuthenticationConnector.Instance.GetConnector().ChangeUserGroups(changeUserGroupsInput);
                ShowSuccessInfo();
            }
            catch (FaultException<UserInvalidClientType> e)
            {
                // Each fault type and any other exception end the same way: the message is shown
                // and changedGroups is kept, so a retry sends the same toggles.
                ShowError(e.Message);
            }
            catch (FaultException<InvalidSessionId> e)
            {
                ShowError(e.Message);
            }
            catch (FaultException<UserInvalidId> e)
            {
                ShowError(e.Message);
            }
            catch (Exception e)
            {
                ShowError(e.Message);
            }
        }

        /// <summary>
        /// A parameter that is not a GroupContainer is ignored. Contains and Remove match by
        /// GroupContainer's equality.
        /// </summary>
        private void GroupChanged(object parameter)
        {
            var group = parameter as GroupContainer;
            if (group == null)
            {
                return;
            }

            if (changedGroups.Contains(group))
            {
                changedGroups.Remove(group);
            }
            else
            {
                changedGroups.Add(group);
            }
        }

        private void GetUserGroups()
        {
            if (SelectedUser == null)
            {
                return;
            }

            try
            {
                // The groups are requested for SelectedUser.UserId within the logged-in user's
                // session.
                var standardInput = new StandardInput { CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId, EntityId = SelectedUser.UserId };
                var output = GuiAuthenticationConnector.Instance.GetConnector().GetUserGroups(standardInput);
                // A new collection replaces the old one instead of being cleared. Because the
                // field is assigned directly, the change notification is raised by hand below.
                userGroups = new ObservableCollection<GroupContainer>();

                foreach (var userGroup in output.UserGroupList)
                {
                    userGroups.Add(userGroup);
                }

                OnPropertyChanged(() => UserGroups);
            }
            catch (FaultException<UserInvalidClientType> e)
            {
                ShowError(e.Message);
            }
            catch (FaultException<InvalidSessionId> e)
            {
                ShowError(e.Message);
            }
            catch (FaultException<UserInvalidId> e)
            {
                ShowError(e.Message);
            }
            catch (Exception e)
            {
                ShowError(e.Message);
            }
        }

        /// <summary>
        /// The untranslated message goes to the error callback. ErrorMessage gets a new translation
        /// binding on every call, which replaces the previous one.
        /// </summary>
        private void ShowError(string message)
        {
            ShowRegisterErrorInfo(message);
            ErrorVisibility = Visibility.Visible;

            var binding = Translate.CreateTranslateBinding(message);
            BindingOperations.SetBinding(this, ErrorMessageProperty, binding);
        }

        private void ResetViewModel()
        {
            // A timer left from an earlier success would hide a newer message.
            if (timer != null)
            {
                timer.Stop();
            }
            ErrorVisibility = Visibility.Collapsed;
            SuccessVisibility = Visibility.Collapsed;
        }

        private void ShowSuccessInfo()
        {
            ShowRegisterInfo(TranslateHelper.RegisterKey("Groups changed."));
            ErrorVisibility = Visibility.Collapsed;
            SuccessVisibility = Visibility.Visible;

            // The display time comes from app config and defaults to 1500 ms. With 1500 the
            // messages are hidden after 1.5 s; with zero or less no timer starts and the success
            // message stays until the next reset.
            var feedbackShowtime = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);
            if (feedbackShowtime > 0)
            {
                // A new timer is made on each success. The one before it was already stopped by
                // ResetViewModel at the start of the save.
                timer = new DispatcherTimer();
                timer.Tick += TimerElapsed;
                timer.Interval = TimeSpan.FromMilliseconds(feedbackShowtime);
                timer.Start();
            }

            // With the list emptied, CanSaveGroupsForUserExecute reads false until another group
            // is toggled.
            changedGroups = new List<GroupContainer>();
        }

        /// <summary>
        /// The timer is stopped on its first tick, so each success hides the messages once. It
        /// ticks on the UI thread.
        /// </summary>
        private void TimerElapsed(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // Collapses both the error and the success message.
            ResetViewModel();
        }
        #endregion

        #region ---refresh user groups---
        /// <summary>
        /// Reloads the current user's groups but keeps the pending toggles and any message shown.
        /// </summary>
        void IRefreshableViewModel.Refresh()
        {
            GetUserGroups();
        }
        #endregion

        #region public members

        /// <summary>
        /// Both callbacks are optional; when they are null, nothing is called.
        /// </summary>
        public Action<string> RegisterInfoAction;
        public Action<string> RegisterErrorInfoAction;

        private ObservableCollection<GroupContainer> userGroups;
        public ObservableCollection<GroupContainer> UserGroups
        {
            get
            {
                return userGroups;
            }
            set
            {
                userGroups = value;
                OnPropertyChanged(() => UserGroups);
            }
        }

        public UserContainer SelectedUser
        {
            get
            {
                return selectedUser;
            }
            set
            {
                selectedUser = value;
                // Changing the user clears any shown outcome and the groups toggled so far, then
                // loads that user's groups.
                ResetViewModel();
                changedGroups = new List<GroupContainer>();

                OnPropertyChanged(() => SelectedUser);
                // With a null user GetUserGroups returns early, so UserGroups keeps the previous
                // user's list.
                GetUserGroups();
            }
        }

        public bool CanSaveGroupsForUserExecute
        {
            get
            {
                // The save can run only while at least one group is toggled an odd number of
                // times.
                return changedGroups.Count > 0;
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
            // 'as bool?' gives null for an unset value or any non-bool value.
            get{ return GetValue(HasUserRightProperty) as bool?; }
            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        #endregion

        #region Commands
        public System.Windows.Input.ICommand SaveGroupsForUserCommand
        {
            get
            {
                if (saveGroupsForUser == null)
                {
                    // The command is created on first access and reused. Its can-execute check
                    // ignores the parameter.
                    saveGroupsForUser = new GenericCommand(SaveGroupsForUser, canExecute => CanSaveGroupsForUserExecute);
                }

                return saveGroupsForUser;
            }
        }

        public System.Windows.Input.ICommand GroupChangedCommand
        {
            get
            {
                if (groupChanged == null)
                {
                    // No can-execute delegate is passed; invalid parameters are filtered inside
                    // GroupChanged.
                    groupChanged = new GenericCommand(GroupChanged);
                }

                return groupChanged;
            }
        }

        #endregion
    }
}
