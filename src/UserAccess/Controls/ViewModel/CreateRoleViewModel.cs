/*
 * Collects a role name, a set of group ids and the checked rights, and sends them through the
 * authentication connector as one create-role request. Groups are loaded from the connector into
 * AllGroupsList, and GroupClicked toggles ids in GroupsToAddList; rights come from the checked
 * entries of a lazily built DomainsViewModel. SaveRole checks the HasUserRight value supplied by
 * the security binding, then builds or reuses CreatedRole and calls the connector. On success it
 * shows a success panel that a DispatcherTimer later hides; on failure it shows a translated
 * error. Refreshing and each successful save drop the domains and reload the groups, which also
 * clears the chosen group ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Security.Domains;
using System.Windows.Data;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    /// <summary>
    /// create new role view model class
    /// </summary>
    public class CreateRoleViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        #region Fields (5)

        private ObservableCollection<GroupContainer> allGroupsList;
        private CreateRoleInput createdRole;
        private DomainsViewModel domains;
        private string roleName;

        /// <summary>
        /// Holds the most recent success-panel timer so that a later save can stop it before
        /// starting another.
        /// </summary>
        private DispatcherTimer timer;

        #endregion Fields 

        private List<Guid> groupsToAddList;

        #region Commands

        private GenericCommand refreshCommand;

        #endregion Commands
        #region Command pattern

        private GenericCommand saveRoleCommand;

        #endregion Command pattern

        #region Constructors (1)

        /// <summary>
        /// create new role view model constructor
        /// </summary>
        public CreateRoleViewModel()
        {
            // HasUserRight is bound to the security binding for the create-role right, so its
            // value comes from that binding rather than from this class.
            Binding securityBinding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.
                    Authentication.RolesManagement.
                    CreateRole);
            BindingOperations.SetBinding(this, HasUserRightProperty, securityBinding);

        }

        #endregion Constructors 
        #region DependencyProperties
        #region ErrorMessage

        /// <summary>
        /// Typed as Object and set only through a translation binding in ShowError, so it holds the
        /// binding's result rather than the raw message.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage"
            , typeof(Object)
            , typeof(CreateRoleViewModel)
            );
        #endregion ErrorMessage
        #endregion DependencyProperties

        #region Properties (8)
        #region Action

        /// <summary>
        /// Optional status-message callbacks; when either is null, that kind of message appears
        /// only through the panels.
        /// </summary>
        public Action<string> RegisterInfoAction;
        public Action<string> RegisterErrorInfoAction;

        #endregion Action

        /// <summary>
        /// gets or sets role name
        /// </summary>
        public string RoleName
        {
            get
            {
                return roleName;
            }
            set
            {
                roleName = value;
                OnPropertyChanged(() => RoleName);
            }
        }

        /// <summary>
        /// gets or sets created role
        /// </summary>
        public CreateRoleInput CreatedRole
        {
            get
            {
                return createdRole;
            }
            set
            {
                createdRole = value;
                OnPropertyChanged(() => CreatedRole);
            }
        }

        /// <summary>
        /// gets or sets all groups list
        /// </summary>
        public ObservableCollection<GroupContainer> AllGroupsList
        {
            get
            {
                if (allGroupsList == null)
                {
                    // Groups are loaded on the first read; if the connector call fails, ShowError
                    // runs and an empty list is returned. This first read also resets
                    // GroupsToAddList.
                    AllGroupsList = new ObservableCollection<GroupContainer>();
                    GetAllGroupsList();
                }

                return allGroupsList;
            }

            set
            {
                allGroupsList = value;
                OnPropertyChanged(() => AllGroupsList);
            }
        }

        public List<Guid> GroupsToAddList
        {
            get
            {
                if (groupsToAddList == null)
                {
                    // Created on demand, so GroupClicked and CreateNewRole never see null, even
                    // before any groups are loaded.
                    groupsToAddList = new List<Guid>();
                }

                return groupsToAddList;
            }

            set
            {
                groupsToAddList = value;
                OnPropertyChanged(() => GroupsToAddList);
            }
        }

        /// <summary>
        /// gets and sets domains
        /// </summary>
        public DomainsViewModel Domains
        {
            get
            {
                if (domains == null)
                {
                    // Built from the connector on the first read after construction or after being
                    // set to null, which is how Refresh and ShowSuccess force a rebuild.
                    IDomain domain = DomainHelper.GetDynamicDomains(GuiAuthenticationConnector.Instance.GetConnector());
                    domains = new DomainsViewModel(domain);
                }

                return domains;
            }

            set
            {
                domains = value;
                OnPropertyChanged(() => Domains);
            }
        }

        public List<Guid> RightsToAddList
        {
            get
            {
                // Recomputed from the checked rights on every read, and reading it builds Domains
                // if needed; for example, three rights with the first and third checked give those
                // two ids, in Domains order.
                return Domains.AllRights.Where(r => r.IsChecked).Select(r => r.Id).ToList();
            }
        }
        #region ErrorMessage

        /// <summary>
        /// property holding error message
        /// </summary>
        public Object ErrorMessage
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
        #endregion

        /// <summary>
        /// field backing up <see cref="ErrorVisibility"/> property
        /// </summary>
        private Visibility errorVisibility = Visibility.Collapsed;

        /// <summary>
        /// gets or sets visibility of error message panel
        /// </summary>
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

        /// <summary>
        /// field backing up <see cref="SaveRoleSuccessVisibility"/> property
        /// </summary>
        private Visibility saveRoleSuccessVisibility = Visibility.Collapsed;

        /// <summary>
        /// gets or sets visibility of role saving success panel
        /// </summary>
        public Visibility SaveRoleSuccessVisibility
        {
            get
            {
                return saveRoleSuccessVisibility;
            }

            set
            {
                saveRoleSuccessVisibility = value;
                OnPropertyChanged(() => SaveRoleSuccessVisibility);
            }
        }

        /// <summary>
        /// gets bool value indicating if save command can be exectued
        /// </summary>
        public bool CanSaveRoleCommandExecute
        {
            get
            {
                // Requires a non-blank name and a logged-in session with a non-empty id, so a
                // whitespace-only name such as "  " fails; the user's right is checked in
                // SaveRole, not here.
                return !string.IsNullOrWhiteSpace(RoleName)
                    && GuiAuthenticationConnector.Instance.LoggedUserData != null
                    && GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty;
            }
        }
        #region HasUserRight

        /// <summary>
        /// Registered as object with no default, so HasUserRight reads null until the binding
        /// supplies a bool; the as-cast also yields null for any non-bool value.
        /// </summary>
        public static  DependencyProperty HasUserRightProperty = DependencyProperty.Register(
            "HasUserRight"
            , typeof(object)
            , typeof(CreateRoleViewModel)
            );
        public bool? HasUserRight
        {
            get
            {
                return GetValue(HasUserRightProperty) as bool?;
            }
            set
            {
                SetValue(HasUserRightProperty, value);
                // PropertyChanged is raised only for writes made through this setter; values that
                // arrive through the binding go straight to the dependency property and bypass it.
                OnPropertyChanged(() => HasUserRight);
            }
        }
        #endregion HasUserRight

        /// <summary>
        /// gets save role command
        /// </summary>
        public System.Windows.Input.ICommand SaveRoleCommand
        {
            get
            {
                if (saveRoleCommand == null)
                {
                    // The can-execute delegate reads CanSaveRoleCommandExecute on each query
                    // rather than using a cached value.
                    saveRoleCommand = new GenericCommand(SaveRole, canExecute => CanSaveRoleCommandExecute);
                }

                return saveRoleCommand;
            }
        }

        /// <summary>
        /// A command to be executed when a group has been clicked.
        /// </summary>
        private GenericCommand groupClicked;

        /// <summary>
        /// A command to be executed when a group has been clicked.
        /// </summary>
        public System.Windows.Input.ICommand GroupClickedCommand
        {
            get
            {
                if (groupClicked == null)
                {
                    groupClicked = new GenericCommand(GroupClicked);
                }

                return groupClicked;
            }
        }

        public System.Windows.Input.ICommand RefreshCommand
        {
            get
            {
                if (refreshCommand == null)
                {
                    // Same lazy pattern; this command runs the private Refresh, which also hides
                    // the error panel and rebuilds Domains, unlike the interface Refresh.
                    refreshCommand = new GenericCommand(Refresh);
                }

                return refreshCommand;
            }
        }

        #endregion Properties 

        #region Methodss (8)

        public void SaveRole()
        {
            // A null HasUserRight, meaning no bool has arrived yet, is treated as allowed; only an
            // explicit false blocks saving. For example, null or true continue, while false shows
            // the no-right message.
            if (!(HasUserRight.HasValue) || HasUserRight == true)
            {
                try
                {
                    // Hides any earlier success panel before the attempt; ShowError hides it too,
                    // so neither outcome leaves the old panel showing.
                    this.ResetViewModel();
                    // CreateNewRole fills createdRole, which the connector call then sends; an
                    // exception from any of these steps, such as no logged-in user, ends in
                    // ShowError with its message.
                    this.CreateNewRole();
                    GuiAuthenticationConnector.Instance.GetConnector().CreateRole(createdRole);
                    ShowSuccess();
                }
                catch (Exception exp)
                {
                    ShowError(exp.Message);
                }
            }           
            else
            {
               // The key is registered first, and ShowError then binds it through translation in
               // the same way as connector errors.
               ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }
        }

        public void GroupClicked(object group)
        {
            GroupContainer groupContainer  = group as GroupContainer;
            if (groupContainer == null)
            {
                return;
            }

            Guid groupId = groupContainer.GroupId;
            // Toggles membership: the first click adds the id and a second click removes it, so
            // this path never adds duplicates.
            if (!GroupsToAddList.Contains(groupId))
            {
                GroupsToAddList.Add(groupId);
            }
            else
            {
                GroupsToAddList.Remove(groupId);
            }
        }

        private void Refresh()
        {
            // Besides reloading groups, this hides the error panel and drops Domains so that the
            // rights are rebuilt on the next read.
            ErrorVisibility = Visibility.Collapsed;
            Domains = null;
            GetAllGroupsList();
        }

        /// <summary>
        /// get all groups list
        /// </summary>
        private void GetAllGroupsList()
        {
            try
            {
                // Replacing both collections instead of clearing them raises change notifications
                // for each, and it discards any groups chosen before the reload.
                AllGroupsList = new ObservableCollection<GroupContainer>();

                GroupsToAddList = new List<Guid>();

                // If the connector throws partway, the groups added so far stay in the new list
                // and the error is shown.
                foreach (var group in GuiAuthenticationConnector.Instance.GetConnector().GetAllGroups().GroupList)
                {
                    AllGroupsList.Add(group);
                }
            }
            catch (Exception exp)
            {
                ShowError(exp.Message);
            }
        }

        /// <summary>
        /// shows error message and hides user right panel
        /// </summary>
        /// <param name="message">
        /// error message
        /// </param>
        private void ShowError(string message)
        {
            SaveRoleSuccessVisibility = Visibility.Collapsed;
            ErrorVisibility = Visibility.Visible;
            // Each call sets a new translation binding that replaces the earlier one, so only the
            // latest message shows; the raw message also goes to the error callback.
            Binding translateBinding = Translate.CreateTranslateBinding(message);
            BindingOperations.SetBinding(this, ErrorMessageProperty, translateBinding);
            ShowRegisterErrorInfo(message);
        }

        /// <summary>
        /// shows success message
        /// </summary>
        private void ShowSuccess()
        {
            // Resets the form after a save: rights are rebuilt on the next read, and clearing the
            // name makes the save command unable to run. Groups are reloaded, which clears the
            // chosen group ids.
            Domains = null;
            RoleName = string.Empty;
            ErrorVisibility = Visibility.Collapsed;
            SaveRoleSuccessVisibility = Visibility.Visible;

            GetAllGroupsList();
            ShowRegisterInfo(TranslateHelper.RegisterKey("Role saved and added."));
            // The display time comes from app config with a fallback of 1500 ms; zero or negative
            // skips the timer, so the success panel stays until the next save or error.
            var showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);

            if (showTimeMilliseconds > 0)
            {
                // Each successful save starts its own timer after stopping the earlier one.
                if (timer != null)
                {
                    timer.Stop();
                }
                timer = new DispatcherTimer();
                // TimerElapsed stops the timer on its first tick, so the panel is hidden once,
                // after the interval (for example 1500 ms).
                timer.Tick += TimerElapsed;
                timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
                timer.Start();
            }
        }

        /// <summary>
        /// method invoked on save role success message timeout elapsed
        /// </summary>
        /// <param name="sender">
        /// source of event
        /// </param>
        /// <param name="e">
        /// event arguments
        /// </param>
        private void TimerElapsed(object sender, EventArgs e)
        {
            // Stopping the timer makes it fire once. A DispatcherTimer repeats until stopped.
            DispatcherTimer elapsedTimer = (DispatcherTimer)sender;
            elapsedTimer.Stop();
            // Only the success panel is hidden; the error panel and the form fields are left as
            // they are.
            ResetViewModel();
        }

        /// <summary>
        /// resets to initial view model state
        /// </summary>
        private void ResetViewModel()
        {
            SaveRoleSuccessVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// creates new role using data given in GUI
        /// </summary>
        private void CreateNewRole()
        {
            if (createdRole == null)
            {
                // Created once and then reused, so later saves overwrite its fields; a missing
                // logged-in user makes the next line throw, and SaveRole catches that.
                createdRole = new CreateRoleInput();
            }
            createdRole.CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId;

            createdRole.RoleName = RoleName;
            // GroupList receives the same GroupsToAddList object, while RightList receives a newly
            // built list.
            createdRole.GroupList = GroupsToAddList;
            createdRole.RightList = RightsToAddList;
        }

        /// <summary>
        /// shows info in status bar
        /// </summary>
        /// <param name="info"></param>
        private void ShowRegisterInfo(string info)
        {
            if (RegisterInfoAction != null)
            {
                RegisterInfoAction(info);
            }
        }

        /// <summary>
        /// shows error info in status bar
        /// </summary>
        /// <param name="info"></param>
        private void ShowRegisterErrorInfo(string info)
        {
            if (RegisterErrorInfoAction != null)
            {
                RegisterErrorInfoAction(info);
            }
        }

        /// <summary>
        /// Lets the host supply status-bar callbacks; passing null for either one silences that
        /// kind of message.
        /// </summary>
        public void RegisterInfoActions(Action<string> registerInfoAction, Action<string> registerErrorInfoAction)
        {
            this.RegisterInfoAction = registerInfoAction;
            this.RegisterErrorInfoAction = registerErrorInfoAction;
        }

        #region IRefreshableViewModel Members

        void IRefreshableViewModel.Refresh()
        {
            // Reloads only the groups, which also resets the chosen group ids; unlike
            // RefreshCommand, it leaves Domains and the error panel as they are.
            this.GetAllGroupsList();
        }

        #endregion
        #endregion Methodss 
    }
}
