/*
 * Keeps a list of group view models in step with the groups returned by the authentication
 * connector, and offers add and delete commands for them. UpdateAllGroups fetches the groups on a
 * BackgroundWorker, and its completed handler merges them into AllGroupsList by group name;
 * areGroupsUpdating keeps two loads from overlapping. ResetViewModel is the common refresh path:
 * deleting, the success timer, IRefreshableViewModel.Refresh and each child's RefreshParent
 * callback all lead to it, and it hides both banners. Errors from loading or from commands reach
 * the view through ShowError as a translated ErrorMessage binding.
 */
namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Timers;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    using Belvatia.MelriRio.Common.AppConfig;
    using Belvatia.MelriRio.Common.Contract.Authentication;
    using Belvatia.MelriRio.Common.Helper.Translation;
    using Belvatia.MelriRio.Common.Presentation.Command;
    using Belvatia.MelriRio.Common.Presentation.Translation;
    using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
    using Belvatia.MelriRio.Common.Presentation.ViewModel;
    using Belvatia.MelriRio.Common.Security;
    using Belvatia.MelriRio.Common.Security.Domains;

    /// <summary>
    /// ViewModel for the Usergroups-view
    /// </summary>
    public class UserRightsGroupsViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        private UserRightsGroupsContainerViewModel selectedGroup;

        /// <summary>
        /// True from the start of a load until its completed handler finishes; while it is set,
        /// UpdateAllGroups returns at once, so a refresh requested during a load is dropped, not
        /// queued.
        /// </summary>
        private bool areGroupsUpdating;

        /// <summary>
        /// Written by the worker in BgWorkerDoWork and read in the completed handler; it holds the
        /// latest server result.
        /// </summary>
        private GetAllGroupsOutput allGroupsOutput;

        private Timer timer;

        private ObservableCollection<UserRightsGroupsContainerViewModel> allGroupsList = new ObservableCollection<UserRightsGroupsContainerViewModel>();

        private GenericCommand deleteGroupCommand;

        private GenericCommand addGroupCommand;

        /// <summary>
        /// Constructor which inits the default UserRightGroup and a list with all Groups
        /// </summary>
        public UserRightsGroupsViewModel()
        {
            // Binds HasUserRight to the security binding for the user personal data domain, so the
            // value follows the logged user's rights.
            var hasRightBinding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.UserPersonalData); 
            BindingOperations.SetBinding(this, HasUserRightProperty, hasRightBinding);
            // Starts the first load; the list stays empty until the completed handler runs.
            this.UpdateAllGroups();
        }

        /// <summary>
        /// Gets or sets the new selected group
        /// </summary>
        public UserRightsGroupsContainerViewModel SelectedGroup
        {
            get
            {
                return selectedGroup;
            }

            set
            {
                this.selectedGroup = value;
                if (this.SelectedGroup != null)
                {
                    // The group's reset is started through BeginInvoke, so the setter returns
                    // without waiting; assigning the same instance again repeats the reset, which
                    // the merge loop relies on.
                    ResetDelegate reset = () => value.ResetViewModel();
                    reset.BeginInvoke(null, null);     
                }
                
            }
        }

        public void UpdateAllGroups()
        {
            if (this.areGroupsUpdating)
            {
               return;
            }
            
            // A new worker is created for each load and disposed in its completed handler.
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += this.BgWorkerDoWork;
            bgWorker.RunWorkerCompleted += this.BgWorkerRunWorkerCompleted;
            this.areGroupsUpdating = true;
            bgWorker.RunWorkerAsync();
        }

        private void BgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker; an exception thrown here arrives as e.Error in the completed
            // handler.
            this.allGroupsOutput = GuiAuthenticationConnector.Instance.GetConnector().GetAllGroups();
           
        }
        private void BgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ((BackgroundWorker)sender).Dispose();
           
            // Each early return clears areGroupsUpdating first; otherwise every later
            // UpdateAllGroups call would return at once.
            if (e.Error != null)
            {
                this.areGroupsUpdating = false;
                this.ShowError(e.Error.Message);
                return;
            }

            if (this.allGroupsOutput == null)
            {
                this.areGroupsUpdating = false;
                return;
            }

            // Matches by GroupName: an existing view model keeps its identity and only gets the
            // new GroupContainer, so bindings to that item survive; a new name gets a new view
            // model whose RefreshParent calls ResetViewModel.
            foreach (GroupContainer groupContainer in this.allGroupsOutput.GroupList)
            {
                if (this.allGroupsList.Any(a => a.SelectedGroup.GroupName == groupContainer.GroupName))
                {
                    UserRightsGroupsContainerViewModel viewModelToUpdate = this.AllGroupsList.FirstOrDefault(a => a.SelectedGroup.GroupName == groupContainer.GroupName);

                    if (viewModelToUpdate != null)
                    {
                        viewModelToUpdate.SelectedGroup = groupContainer;
                        // If the refreshed item is the current selection, it is assigned again so
                        // the setter resets it with the new data.
                        if (this.SelectedGroup != null && this.SelectedGroup.SelectedGroup.GroupName == viewModelToUpdate.SelectedGroup.GroupName)
                        {
                            this.SelectedGroup = viewModelToUpdate;
                        }
                    }
                }
                else
                {
                    this.allGroupsList.Add(new UserRightsGroupsContainerViewModel { SelectedGroup = groupContainer, RefreshParent = this.ResetViewModel });
                }
            }

            // Removals are collected first because removing from the collection while a foreach
            // runs over it throws InvalidOperationException.
            List<UserRightsGroupsContainerViewModel> groupsToDelete = new List<UserRightsGroupsContainerViewModel>();
            foreach (UserRightsGroupsContainerViewModel groupContainer in this.AllGroupsList)
            {
                // An item is removed only if the server result lacks its name and its IsGroupAdded
                // is true; e.g. when the server returns Group1 and the list holds Group1 and
                // Group2, Group2 goes only if its IsGroupAdded is set.
                if (!this.allGroupsOutput.GroupList.Any(a => a.GroupName == groupContainer.SelectedGroup.GroupName))
                {
                    if (groupContainer.IsGroupAdded)
                    {
                       groupsToDelete.Add(groupContainer);
                    }
                }
            }

            foreach (var groupContainer in groupsToDelete)
            {
                this.allGroupsList.Remove(groupContainer);
            }

            // Raised although the collection instance is unchanged, so bindings read the whole
            // list again.
            this.OnPropertyChanged(() => this.AllGroupsList);
            this.areGroupsUpdating = false;
        }

        /// <summary>
        /// Gets or Sets the list of all available groups for the comboBox
        /// </summary>
        public ObservableCollection<UserRightsGroupsContainerViewModel> AllGroupsList
        {
            get { return this.allGroupsList; }

            set
            {
                this.allGroupsList = value;
                this.OnPropertyChanged(() => this.AllGroupsList);
            }
        }

        public object ErrorMessage
        {
            get { return this.GetValue(ErrorMessageProperty); }
            set { this.SetValue(ErrorMessageProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ErrorMessage.  This enables animation, styling, binding, etc...
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register(
            "ErrorMessage",
            typeof(object),
            typeof(UserRightsGroupsViewModel));

        private Visibility errorVisibility = Visibility.Collapsed;

        public Visibility ErrorVisibility
        {
            get { return errorVisibility; }
            set { errorVisibility = value; this.OnPropertyChanged(() => ErrorVisibility); }
        }

        private Visibility successVisibility = Visibility.Collapsed;
        public Visibility SuccessVisibility
        {
            get { return successVisibility; }
            set { successVisibility = value; this.OnPropertyChanged(() => SuccessVisibility); }
        }

        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object), typeof(UserRightsGroupsViewModel));
        /// <summary>
        /// Null means the security binding has given no value; AddGroup blocks only an explicit
        /// false, because null == false is false for a nullable bool.
        /// </summary>
        public Nullable<bool> HasUserRight
        {
            get { return this.GetValue(HasUserRightProperty) as Nullable<bool>; }
            set { this.SetValue(HasUserRightProperty, value); OnPropertyChanged(() => this.HasUserRight); }
        }

        private void ShowSuccess()
        {
            SuccessVisibility = Visibility.Visible;

            // Display time in milliseconds, with 1500 passed as the default; a value of zero or
            // less starts no timer, so the success banner stays until another ResetViewModel call.
            int showTime = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);
            if (showTime > 0)
            {
                timer = new Timer();
                timer.Elapsed += this.TimerElapsed;
                timer.Interval = showTime;
                timer.Start();
            }
        }

        /// <summary>
        /// The timer is stopped and disposed on its first tick, so it fires only once;
        /// System.Timers.Timer raises Elapsed on a thread-pool thread.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            ((Timer)sender).Stop();
            ((Timer)sender).Dispose();
            ResetViewModel();
        }
        
        private void ResetViewModel()
        {
            // Starts a reload, which returns at once if one is already running, and hides both
            // banners without waiting for it.
            this.UpdateAllGroups();

            this.ErrorVisibility = Visibility.Collapsed;
            this.SuccessVisibility = Visibility.Collapsed;
        }

        private void ShowError(string message)
        {
            ErrorVisibility = Visibility.Visible;
            // The message is bound through a translation binding, so ErrorMessage follows the
            // current translation of that message.
            BindingOperations.SetBinding(this, UserRightsGroupsViewModel.ErrorMessageProperty, Translate.CreateTranslateBinding(message)); ;
        }

        public ICommand DeleteGroupCommand
        {
            get
            {
                return this.deleteGroupCommand ?? (this.deleteGroupCommand = new GenericCommand(this.DeleteGroup, canExecute => this.CanDeleteGroupExecute));
            }
        }

        public bool CanDeleteGroupExecute
        {
            get
            {
                // The add and delete commands are enabled only while a user is logged in with a
                // non-empty session id; this is read again on each check.
                return GuiAuthenticationConnector.Instance.LoggedUserData != null && GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty;
            }
        }

        private void DeleteGroup(object o)
        {
            try
            {
                // A parameter of any other type is ignored and triggers no refresh.
                if (o is UserRightsGroupsContainerViewModel)
                {
                    UserRightsGroupsContainerViewModel viewModel = o as UserRightsGroupsContainerViewModel;

                    // An item whose IsGroupAdded is false is only taken out of the list; any other
                    // item is handed to its ModifyGroupVm delete command, and only if that command
                    // allows it.
                    if (!viewModel.IsGroupAdded)
                    {
                        if (this.AllGroupsList.Contains(viewModel))
                        {
                            this.AllGroupsList.Remove(viewModel);
                        }
                    }
                    else
                    {
                        if (viewModel.ModifyGroupVm.CanDeleteGroupExecute)
                        {
                            viewModel.ModifyGroupVm.DeleteGroupCommand.Execute(viewModel.SelectedGroup);
                        }
                    }
                    
                    
                    // Runs after either branch, so the list is reloaded from the server.
                    this.ResetViewModel();
                }
            }
            catch (Exception exception)
            {
                this.ShowError(exception.Message);
            }
           
        }

        public ICommand AddGroupCommand
        {
            get
            {
                return this.addGroupCommand ?? (this.addGroupCommand = new GenericCommand(this.AddGroup, canExecute => this.CanAddGroupExecute));
            }
        }

        public bool CanAddGroupExecute
        {
            get
            {
                return GuiAuthenticationConnector.Instance.LoggedUserData != null && GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty;
            }
        }

        /// <summary>
        /// Returns "Group" followed by the smallest positive number not yet used, compared
        /// case-insensitively; e.g. with Group1 and GROUP2 present, i reaches 3 and the result is
        /// Group3, and an empty list gives Group1.
        /// </summary>
        private string FindGroupName()
        {
            string namePrefix = "Group";
            int i = 0;

            do
            {
                i++;
            }
            while (this.AllGroupsList.Any(a => a.SelectedGroup.GroupName.ToUpper() == string.Format("{0}{1}", namePrefix, i).ToUpper()));

            return string.Format("{0}{1}", namePrefix, i);
        }

        private void AddGroup(object input)
        {
            if (this.HasUserRight == false)
            {
                this.ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }

            try
            {
                // The new group gets an empty Guid, the next free name, an empty string and true,
                // and it is added to the list before SaveGroupData; if saving throws, the item
                // stays in the list and the error message is shown.
                UserRightsGroupsContainerViewModel groupsContainerViewModel = new UserRightsGroupsContainerViewModel
                {
                    SelectedGroup = new GroupContainer(Guid.Empty, this.FindGroupName(), string.Empty, true),
                    RefreshParent = this.ResetViewModel
                };
                this.AllGroupsList.Add(groupsContainerViewModel);

                groupsContainerViewModel.SaveGroupData();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Explicit interface member, so callers reach it only through IRefreshableViewModel; it
        /// runs the same reset as the timer and the child callbacks.
        /// </summary>
        void IRefreshableViewModel.Refresh()
        {
            this.ResetViewModel();
        }
        private delegate void ResetDelegate();
    }
}
