/*
 * Keeps the observable list of user rows for the user rights screen in step with the server.
 * UpdateAllUsers fetches all users on a BackgroundWorker and merges the result by user name:
 * existing rows get the new data, unknown names become new rows, and some rows missing from the
 * result are dropped. Each new row gets ResetViewModel as its RefreshParent, so a row can trigger
 * a refetch of the whole list and hide the status messages. Add and delete commands change the
 * list locally or through the row's own modify view model, and a security binding feeds
 * HasUserRight.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.FaultContract;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Security.Domains;

using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class UserRightsViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        #region Dependency properties

        /// <summary>
        /// Registered as object so that ShowError can bind a translation to it instead of storing a
        /// plain string.
        /// </summary>
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(object), typeof(UserRightsViewModel) );
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(UserRightsViewModel));

        #endregion

        #region Private members
        /// <summary>
        /// Set before the worker starts and cleared on every exit of the completion handler; while
        /// it is set, UpdateAllUsers does nothing, so a refresh requested during a fetch is
        /// dropped, not queued.
        /// </summary>
        private bool areUsersUpdating;
        /// <summary>
        /// Written by the worker and read by the completion handler, which runs after DoWork has
        /// finished.
        /// </summary>
        private IList<UserContainer> allUsersOutput;
        private ObservableCollection<UserRightsContainerViewModel> allUserList = new ObservableCollection<UserRightsContainerViewModel>();

        private UserRightsContainerViewModel selectedUser;

        private Visibility errorVisibility = Visibility.Collapsed;
        private Visibility successVisibility = Visibility.Collapsed;
        private Timer timer;

        private GenericCommand deleteUserCommand;
        private GenericCommand addUserCommand;
        
        #endregion

        #region Private delegates

        private delegate void ResetDelegate();

        #endregion

        #region Public Constructor
        public UserRightsViewModel()
        {
            Binding hasUserRightBinding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.UserPersonalData);
            BindingOperations.SetBinding(this, HasUserRightProperty, hasUserRightBinding);

            // The first fetch starts in the constructor and finishes later, so AllUserList is
            // empty right after construction.
            UpdateAllUsers();
        }
        #endregion

        #region Public Methods

        public void UpdateAllUsers()
        {
            // just return, if all users are receiving now
            if (areUsersUpdating)
            {
                return;
            }

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += BgWorkerDoWork;
            worker.RunWorkerCompleted += BgWorkerRunWorkerCompleted;
            // this is important, to ensure this method is not called again, whilst we still receiving the users
            areUsersUpdating = true;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread; an exception thrown here reaches the completion handler as
        /// e.Error.
        /// </summary>
        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // receive the users
            allUsersOutput = GuiAuthenticationConnector.Instance.GetConnector().GetAllUsers();
        }

        /// <summary>
        /// Runs on the synchronization context captured when RunWorkerAsync was called, and this is
        /// where allUserList is changed; after merging, AllUserList is raised for the whole
        /// collection and the flag is cleared last.
        /// </summary>
        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ((BackgroundWorker)sender).Dispose();
            // if something goes wrong, update failed
            if (e.Error != null)
            {
                // A failed fetch is shown and leaves the current list as it is.
                areUsersUpdating = false;
                ShowError(e.Error.Message);
                return;
            }

            // A null result keeps the current list as it is and only clears the flag.
            if (allUsersOutput == null)
            {
                areUsersUpdating = false;
                return;
            }

            // we have to iterate to actual user list
            foreach (UserContainer userContainer in allUsersOutput)
            {
                //if this user is already assigned
                if (allUserList.Any(a => a.SelectedUser.UserName == userContainer.UserName))
                {
                    //update him
                    UserRightsContainerViewModel containerViewModel = AllUserList.FirstOrDefault(a => a.SelectedUser.UserName == userContainer.UserName);
                    // Rows are matched by exact, case-sensitive user name; with duplicate names
                    // only the first row is updated.
                    if (containerViewModel != null)
                    {
                        containerViewModel.SelectedUser = userContainer;

                        // in case, user is selected --> refresh him
                        if (SelectedUser != null && SelectedUser.SelectedUser.UserName == containerViewModel.SelectedUser.UserName)
                        {
                            // Assigning the selected row again runs the setter, which resets that
                            // row with the new data.
                            SelectedUser = containerViewModel;
                        }
                    }
                }
                    //otherwise he is new, and has to be added to our container list
                else
                {
                    // New rows get ResetViewModel as RefreshParent so that the row can call back
                    // into this view model's refresh.
                    allUserList.Add(new UserRightsContainerViewModel { SelectedUser = userContainer, RefreshParent = ResetViewModel});
                }
            }

            // remove all not actual users
            List<UserRightsContainerViewModel> notActualUsers = new List<UserRightsContainerViewModel>();
            // Removals are collected first because the collection cannot change while it is being
            // enumerated. A row missing from the server result is removed only when its
            // IsUserAdded is true; rows whose IsUserAdded is false stay in the list.
            foreach (UserRightsContainerViewModel userContainer in AllUserList)
            {
                //check if this user is available within our user list
                if (!allUsersOutput.Any(a => a.UserName == userContainer.SelectedUser.UserName))
                {
                    //if not and if this user a personal added one --> remove him from our list
                    if (userContainer.IsUserAdded)
                    {
                        notActualUsers.Add(userContainer);
                    }
                }
            }
            
            //finally remove this users
            foreach (UserRightsContainerViewModel notActualUser in notActualUsers)
            {
                allUserList.Remove(notActualUser);
            }


            //first notifiy about container list change
            OnPropertyChanged(() => AllUserList);
            //finally notify that we are finished with user update process
            areUsersUpdating = false;
        }

        #endregion

        #region Public Properties

        public ObservableCollection<UserRightsContainerViewModel> AllUserList
        {
            get { return allUserList; }
            set
            {
                allUserList = value; 
                OnPropertyChanged(() => AllUserList);
            }
        }

        public UserRightsContainerViewModel SelectedUser
        {
            get { return selectedUser; }
            set 
            {
                selectedUser = value;
                if(SelectedUser!=null)
                {
                    // The reset runs through the delegate's BeginInvoke, so the setter returns
                    // before the row has finished resetting. It resets the row given here, even
                    // when the selection has changed by then.
                    ResetDelegate resetDelegate = () => value.ResetViewModel();
                    resetDelegate.BeginInvoke(null, null);
                }
            }
        }

        public object ErrorMessage
        {
            // Holds a translation binding set by ShowError rather than a stored value.
            get { return GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public Visibility ErrorVisibility
        {
            get { return errorVisibility; }
            set
            {
                errorVisibility = value;
                OnPropertyChanged(() => ErrorVisibility);
            }
        }

        public Visibility SuccessVisibility
        {
            get { return successVisibility; }
            set
            {
                successVisibility = value;
                OnPropertyChanged(() => SuccessVisibility);
            }
        }

        public bool? HasUserRight
        {
            get { return GetValue(HasUserRightProperty) as Nullable<bool>; }
            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        #endregion

        #region Private Impl

        private void ShowSuccess()
        {
            SuccessVisibility = Visibility.Visible;

            // The display time comes from configuration, 1500 ms when not set; a value of zero or
            // less starts no timer, so the success message stays until the next ResetViewModel.
            int showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);

            if (showTimeMilliseconds > 0)
            {
                // A new timer is made on each call, and it disposes itself when it fires.
                timer = new Timer();

                // Hook up the Elapsed event for the timer. 
                timer.Elapsed += TimerElapsed;

                timer.Interval = showTimeMilliseconds;
                timer.Start();
            }

        }

        /// <summary>
        /// Stopping on the first tick makes the timer fire once; ResetViewModel then runs on the
        /// timer's thread, not the UI thread.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            ((Timer)sender).Stop();
            ((Timer)sender).Dispose();

            ResetViewModel();
        }

        /// <summary>
        /// Refetches the users and hides both status messages; passed as RefreshParent to the rows
        /// created here, and called after deletes and timer ticks.
        /// </summary>
        private void ResetViewModel()
        {
            //update all users
            UpdateAllUsers();
            //reset visibility
            ErrorVisibility = Visibility.Collapsed;
            SuccessVisibility = Visibility.Collapsed;
        }

        private void ShowError(string message)
        {
            ErrorVisibility = Visibility.Visible;

            // Binding the message through the translator replaces any earlier binding, so only the
            // latest error is shown.
            Binding translateBinding = Translate.CreateTranslateBinding(message);
            BindingOperations.SetBinding(this, ErrorMessageProperty, translateBinding);
        }

        #endregion

        #region DeleteUser

        public ICommand DeleteUserCommand
        {
            get
            {
                if (deleteUserCommand == null)
                {
                    deleteUserCommand = new GenericCommand(DeleteUser, canExecute => CanDeleteUserExecute);
                }
                return deleteUserCommand;
            }
        }

        public bool CanDeleteUserExecute
        {
            get
            {
                // Enabled only while a user is logged in with a non-empty session id; the same
                // test gates AddUserCommand.
                return GuiAuthenticationConnector.Instance.LoggedUserData != null &&
                GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty;
            }
        }

        private void DeleteUser(object parameter)
        {
            try
            {
                // Any other parameter, including null, is ignored and the list is not reset.
                if (parameter is UserRightsContainerViewModel)
                {
                    UserRightsContainerViewModel input = parameter as UserRightsContainerViewModel;

                    // A row whose IsUserAdded is false is only taken out of the local list;
                    // otherwise the delete goes through the row's modify view model, and only when
                    // that view model allows it.
                    if (input.IsUserAdded == false)
                    {
                        if (AllUserList.Contains(input))
                        {
                            AllUserList.Remove(input);
                        }
                    }
                    else
                    {

                        //do not execute command if we do not have permissions to do this
                        if (input.ModifyUserVm.CanDeleteUserExecute)
                        {
                            input.ModifyUserVm.DeleteUserCommand.Execute(input.SelectedUser);
                        }
                        
                    }

                    // Refetches afterwards, which also brings back any rows the server still
                    // returns.
                    ResetViewModel();
                }
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }

        }
        #endregion

        #region AddUser

        public ICommand AddUserCommand
        {
            get
            {
                if (addUserCommand == null)
                {
                    addUserCommand = new GenericCommand(AddUser, canExecute => CanAddUserExecute);
                }
                return addUserCommand;
            }
        }

        public bool CanAddUserExecute
        {
            get
            {
                return GuiAuthenticationConnector.Instance.LoggedUserData != null &&
                GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty;
            }
        }

        private string FindUserName()
        {
            string userNamePrefix = "User";
            int i = 0;

            // Tries User1, User2 and so on, comparing case-insensitively: with "user1" and "User2"
            // in the list it returns "User3".
            do
            {
                i++;

            } while (AllUserList.Any(a=> a.SelectedUser.UserName.ToUpper()==String.Format("{0}{1}", userNamePrefix, i).ToUpper()));
            return String.Format("{0}{1}", userNamePrefix, i);
        }

        private void AddUser(object input)
        {
            // Only an exact false blocks the add; a null right from the binding lets it through.
            if (HasUserRight == false)
            {
                ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }

            // The new row exists only in the list, with an empty id, until something stores it; a
            // later fetch keeps it while its IsUserAdded is false.
            try
            {
                //add the new user here
                AllUserList.Add(new UserRightsContainerViewModel
                {
                    SelectedUser = new UserContainer(FindUserName(), Guid.Empty),
                    RefreshParent = ResetViewModel
                });
               
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }

        }
        #endregion


        #region IRefreshableViewModel Members

        void IRefreshableViewModel.Refresh()
        {
            // A refresh from outside runs the same refetch and message reset as a row callback.
            this.ResetViewModel();
        }

        #endregion
    }
}
