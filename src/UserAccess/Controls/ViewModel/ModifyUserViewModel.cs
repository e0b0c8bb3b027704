/*
 * Backs a panel for an existing user: it changes the password, deletes the user, locks or unlocks
 * it and sets its active-to date, each through the authentication connector. Assigning Login
 * copies the user's lock state and active-to date into the bindable fields. Each action then
 * checks the bound right and clears earlier messages. It sends the logged-in session id with the
 * user's data and shows either a success marker or a translated error. A dispatcher timer kept in
 * one field hides the success marker again, and every reset stops that timer. Info and error texts
 * also go to the optional RegisterInfoAction and RegisterErrorInfoAction callbacks.
 */
#region Using Directives

using System;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Security.Domains;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel {
  /// <summary>
  /// Dependency properties and bindings are set on the instance itself, so the security right and
  /// the translated texts can arrive as WPF bindings while plain fields use change notification.
  /// </summary>
  public class ModifyUserViewModel :
    BasePropertyChanged, IRefreshableViewModel {

    #region dependency properties (binding)

    /// <summary>
    /// Registered as Object, so the HasUserRight getter reads it with an as-cast and gets null for
    /// any value that is not a Boolean.
    /// </summary>
    public static DependencyProperty HasUserRightProperty = DependencyProperty
      .Register("HasUserRight", typeof(Object), typeof(ModifyUserViewModel));

    /// <summary>
    /// ShowError fills this with a translate binding, so the shown text follows the translation of
    /// the message key rather than holding a fixed string.
    /// </summary>
    public static DependencyProperty ErrorMessageProperty = DependencyProperty
      .Register("ErrorMessage", typeof(Object), typeof(ModifyUserViewModel));

    public static DependencyProperty UserBlockedTextProperty = DependencyProperty
      .Register("UserBlockedText", typeof(Object), typeof(ModifyUserViewModel));

    #endregion

    #region constructor

    /// <summary>
    /// The right is kept as a binding rather than read once, so HasUserRight follows whatever the
    /// security binding for the modify-user domain supplies.
    /// </summary>
    public ModifyUserViewModel() {
      var binding = GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.ModifyUser);
      BindingOperations.SetBinding(this, ModifyUserViewModel.HasUserRightProperty, binding);
    }

    #endregion

    #region attributes

    private Boolean canBlockUserExecute;
    private Boolean isUserBlocked;
    private UserContainer login;
    /// <summary>
    /// Holds the timer of the last success message. ResetViewModel stops it, and each success
    /// replaces it with a new one.
    /// </summary>
    private DispatcherTimer timer;
    private Boolean userActiveToEnabled;
    private Visibility errorVisibility = Visibility.Collapsed;
    private String newPassword = String.Empty;
    private Visibility newPasswordErrorVisibility = Visibility.Collapsed;
    private String repeatNewPassword = String.Empty;
    private Visibility repeatNewPasswordErrorVisibility = Visibility.Collapsed;
    private Visibility successVisibility = Visibility.Collapsed;
    private Visibility successPasswordVisibility = Visibility.Collapsed;
    /// <summary>
    /// Starts at the current time but is overwritten with the user's ActiveTo as soon as a non-null
    /// Login is assigned.
    /// </summary>
    private DateTime? userActiveTo = DateTime.Now;

    private GenericCommand blockUserCommand;
    private GenericCommand changeActiveToCommand;
    private GenericCommand changeUserPasswordCommand;
    private GenericCommand deleteUserCommand;

    #endregion

    #region properties

    /// <summary>
    /// Both callbacks are optional, and ShowRegisterInfo and ShowRegisterErrorInfo skip them when
    /// null. The info callback gets a registered translation key; the error callback gets the same
    /// text that ShowError binds.
    /// </summary>
    public Action<String> RegisterInfoAction;
    public Action<String> RegisterErrorInfoAction;
    
    public Nullable<Boolean> HasUserRight {
      get {
        return GetValue(ModifyUserViewModel.HasUserRightProperty) as Nullable<Boolean>;
      }
      set {
        SetValue(ModifyUserViewModel.HasUserRightProperty, value);
        OnPropertyChanged(() => HasUserRight);
      }
    }

    public UserContainer Login {
      get {
        return this.login;
      }
      // Assigning null only raises the notification and leaves every other field as it was. This
      // is why the delete success marker stays visible after ShowDeleteUserSuccess clears Login.
      set {
        this.login = value;
        OnPropertyChanged(() => Login);

        if (this.login != null) {
          // The reset comes first so messages about the previous user disappear. IsUserBlocked
          // must be set before CreateUserLockTextBinding, because the text is chosen from it.
          ResetViewModel();
          IsUserBlocked = this.login.IsLocked;
          CreateUserLockTextBinding();
          UserActiveTo = this.login.ActiveTo;
          // A user without an ActiveTo gets the date switch off and UserActiveTo null. A user with
          // a date keeps it, because the switch setter only clears the date when false.
          UserActiveToEnabled = this.login.ActiveTo.HasValue;
        }
      }
    }

    public String NewPassword {
      get {
        return this.newPassword;
      }
      set {
        this.newPassword = value;
        OnPropertyChanged(() => NewPassword);
      }
    }

    public Visibility NewPasswordErrorVisibility {
      get {
        return this.newPasswordErrorVisibility;
      }
      set {
        this.newPasswordErrorVisibility = value;
        OnPropertyChanged(() => NewPasswordErrorVisibility);
      }
    }

    public String RepeatNewPassword {
      get {
        return this.repeatNewPassword;
      }
      set {
        this.repeatNewPassword = value;
        OnPropertyChanged(() => RepeatNewPassword);
      }
    }

    public Visibility RepeatNewPasswordErrorVisibility {
      get {
        return this.repeatNewPasswordErrorVisibility;
      }
      set {
        this.repeatNewPasswordErrorVisibility = value;
        OnPropertyChanged(() => RepeatNewPasswordErrorVisibility);
      }
    }

    public Object ErrorMessage {
      get {
        return GetValue(ModifyUserViewModel.ErrorMessageProperty);
      }
      set {
        SetValue(ModifyUserViewModel.ErrorMessageProperty, value);
      }
    }

    public Visibility ErrorVisibility {
      get {
        return this.errorVisibility;
      }
      set {
        this.errorVisibility = value;
        OnPropertyChanged(() => ErrorVisibility);
      }
    }

    public Visibility SuccessVisibility {
      get {
        return this.successVisibility;
      }
      set {
        this.successVisibility = value;
        OnPropertyChanged(() => SuccessVisibility);
      }
    }

    public Visibility SuccessPasswordVisibility {
      get {
        return this.successPasswordVisibility;
      }
      set {
        this.successPasswordVisibility = value;
        OnPropertyChanged(() => SuccessPasswordVisibility);
      }
    }

    /// <summary>
    /// Requires a selected user with a name, a non-blank new password, a logged-in session and an
    /// exact, case-sensitive match of the repeat field; "abc" and "abc " do not match.
    /// </summary>
    public Boolean CanChangeUserPasswordExecute {
      get {
        return
          Login != null &&
          String.IsNullOrWhiteSpace(Login.UserName) == false &&
          String.IsNullOrWhiteSpace(NewPassword) == false &&
          GuiAuthenticationConnector.Instance.IsUserLoggedIn &&
          NewPassword == RepeatNewPassword;
      }
    }

    /// <summary>
    /// Checks only that both the session and the selected user carry non-empty ids.
    /// </summary>
    public Boolean CanDeleteUserExecute {
      get {
        return
          GuiAuthenticationConnector.Instance.LoggedUserData != null &&
          GuiAuthenticationConnector.Instance.LoggedUserData.SessionId != Guid.Empty &&
          Login != null &&
          Login.UserId != Guid.Empty;
      }
    }

    public Boolean IsUserBlocked {
      get {
        return this.isUserBlocked;
      }
      set {
        this.isUserBlocked = value;
        OnPropertyChanged(() => IsUserBlocked);
      }
    }

    /// <summary>
    /// The value is recomputed on every read, and the notification is raised only when it differs
    /// from the cached field. The command is enabled while the toggle differs from the stored
    /// state, e.g. Login.IsLocked false with IsUserBlocked true gives true.
    /// </summary>
    public Boolean CanBlockUserExecute {
      get {
        Boolean previousValue = this.canBlockUserExecute;

        canBlockUserExecute =
          GuiAuthenticationConnector.Instance.LoggedUserData.UserId != Guid.Empty &&
          Login != null &&
          Login.IsLocked != IsUserBlocked;

        if (previousValue != this.canBlockUserExecute) {
          OnPropertyChanged(() => CanBlockUserExecute);
        }

        return this.canBlockUserExecute;
      }
    }

    public Nullable<DateTime> UserActiveTo {
      get {
        return this.userActiveTo;
      }
      set {
        this.userActiveTo = value;
        OnPropertyChanged(() => UserActiveTo);
      }
    }

    /// <summary>
    /// Switching off clears UserActiveTo to null before notifying. Switching on leaves UserActiveTo
    /// as it is, which may still be null.
    /// </summary>
    public Boolean UserActiveToEnabled {
      get {
        return this.userActiveToEnabled;
      }
      set {
        this.userActiveToEnabled = value;

        if (value == false) {
          UserActiveTo = null;
        }

        OnPropertyChanged(() => UserActiveToEnabled);
      }
    }

    /// <summary>
    /// Enabled only when the edited date differs from the stored one. Two nulls count as equal, so
    /// switching off an already empty date leaves the command disabled.
    /// </summary>
    public Boolean CanChangeActiveToExecute {
      get {
        return
          Login != null &&
          String.IsNullOrWhiteSpace(Login.UserName) == false &&
          GuiAuthenticationConnector.Instance.IsUserLoggedIn &&
          Login.ActiveTo != UserActiveTo;
      }
    }

    public Object UserBlockedText {
      get {
        return GetValue(ModifyUserViewModel.UserBlockedTextProperty);
      }
      set {
        SetValue(ModifyUserViewModel.UserBlockedTextProperty, value);
      }
    }

    #endregion

    #region event handling

    private void ShowRegisterInfo(String info) {
      if (this.RegisterInfoAction != null) {
        this.RegisterInfoAction(info);
      }
    }

    private void ShowRegisterErrorInfo(String info) {
      if (this.RegisterErrorInfoAction != null) {
        this.RegisterErrorInfoAction(info);
      }
    }
    #endregion

    #region commands

    /// <summary>
    /// Each command is built on first read and reused. Its canExecute delegate reads the matching
    /// Can...Execute property at every query, so enablement follows the current state.
    /// </summary>
    public ICommand ChangeUserPasswordCommand {
      get {
        return this.changeUserPasswordCommand ??
          (this.changeUserPasswordCommand = new GenericCommand(() => ChangeUserPassword(), canExecute =>
                                                   CanChangeUserPasswordExecute));
      }
    }


    public ICommand BlockUserCommand {
      get {
        return this.blockUserCommand ?? (this.blockUserCommand = new GenericCommand(() => BlockUser(), canExecute =>
                                                   CanBlockUserExecute));
      }
    }

    public ICommand DeleteUserCommand {
      get {
        return this.deleteUserCommand ?? (this.deleteUserCommand = new GenericCommand(
                                                   () => DeleteUser(),
                                                   canExecute => CanDeleteUserExecute));
      }
    }

    public ICommand ChangeActiveToCommand {
      get {
        return this.changeActiveToCommand ??
          (this.changeActiveToCommand = new GenericCommand(() => ChangeActiveTo(), canExecute =>
                                                   CanChangeActiveToExecute));
      }
    }

    #endregion

    #region methods

    /// <summary>
    /// This action is public while the others are private. It checks the right itself, so a direct
    /// call is guarded the same way as the command.
    /// </summary>
    public void ChangeUserPassword() {
      if (CheckRight() == false) {
        return;
      }

      try {
        // Resetting before the call clears any earlier marker and stops the success timer, so only
        // the outcome of this call is shown.
        ResetViewModel();

        ChangePasswordInput changePasswordInput = new ChangePasswordInput {
          CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
          UserName = Login.UserName,
          UserNewPassword = NewPassword
        };

        // The success marker and info callback are reached only if the call returns. Any exception
        // skips both and goes to ShowError.
        GuiAuthenticationConnector.Instance.GetConnector().ChangePassword(changePasswordInput);
        ShowChangePasswordSuccess();
        ShowRegisterInfo(TranslateHelper.RegisterKey("Password changed."));

      } catch (FaultException fe) {
        // Every catch shows the exception message. The specific WCF exception types must stay
        // ahead of CommunicationException and Exception, because C# rejects a catch that follows
        // one for its base type.
        ShowError(fe.Message);

      } catch (CommunicationObjectFaultedException cofe) {
        ShowError(cofe.Message);

      } catch (TimeoutException te) {
        ShowError(te.Message);

      } catch (CommunicationException ce) {
        ShowError(ce.Message);

      } catch (Exception ex) {
        ShowError(ex.Message);
      }
    }

    private void DeleteUser() {
      if (CheckRight() == false) {
        return;
      }

      try {
        ResetViewModel();

        StandardInput deleteInput = new StandardInput {
          CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
          EntityId = Login.UserId
        };

        GuiAuthenticationConnector.Instance.GetConnector().DeleteUser(deleteInput);
        // ShowDeleteUserSuccess sets Login to null, which disables all four commands until another
        // user is assigned.
        ShowDeleteUserSuccess();
        ShowRegisterInfo(TranslateHelper.RegisterKey("User deleted."));

      } catch (Exception ex) {
        ShowError(ex.Message);
      }
    }

    private void BlockUser() {
      if (CheckRight() == false) {
        return;
      }
      // The new lock state is the opposite of the current toggle, read before the reset. E.g.
      // IsUserBlocked false leads to LockUser and then to IsUserBlocked true.
      var isLocked = !IsUserBlocked;

      try {
        ResetViewModel();

        StandardInput blockUserInput = new StandardInput {
         CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
         EntityId = Login.UserId
        };

        if (isLocked)
          GuiAuthenticationConnector.Instance.GetConnector().LockUser(blockUserInput);
        else
          GuiAuthenticationConnector.Instance.GetConnector().UnlockUser(blockUserInput);

        // IsUserBlocked changes only after the server call succeeded. Login.IsLocked is left as it
        // was, and ShowBlockUserSuccess rebuilds the lock text from the new value.
        IsUserBlocked = isLocked;
        ShowBlockUserSuccess();
        ShowRegisterInfo(TranslateHelper.RegisterKey("User blocked status changed."));

      } catch (FaultException<UserInvalidId> ex) {
        ShowError(ex.Message);

      } catch (Exception ex) {
        ShowError(ex.Message);
      }
    }

    private void ChangeActiveTo() {
      if (CheckRight() == false) {
        return;
      }

      try {
        ResetViewModel();

        AuthenticationConnector connector = GuiAuthenticationConnector.Instance
          .GetConnector();

        ChangUserActiveDateInput changeUserActiveDateInput = new ChangUserActiveDateInput {
          ActiveTo = UserActiveTo,
          CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId,
          EntityId = Login.UserId
        };
        
        connector.ChangeUserActiveDate(changeUserActiveDateInput);
        ShowActiveToSuccess();
        ShowRegisterInfo(TranslateHelper.RegisterKey("Active to changed."));

      } catch (FaultException<UserInvalidId> ex) {
        // On an invalid-user-id fault, the edited date and its switch go back to the stored user
        // values. Other exceptions keep the edits.
        UserActiveTo = Login.ActiveTo;
        UserActiveToEnabled = Login.ActiveTo.HasValue;
        ShowError(ex.Message);

      } catch (Exception ex) {
        ShowError(ex.Message);
      }
    }
    #endregion

    #region private methods

    /// <summary>
    /// Clearing both password fields also disables the password command until new input is typed.
    /// </summary>
    private void ShowChangePasswordSuccess() {
      SuccessPasswordVisibility = Visibility.Visible;
      NewPassword = String.Empty;
      RepeatNewPassword = String.Empty;

      // Duration comes from configuration and defaults to 1500 ms. Zero or less starts no timer,
      // so the message stays until the next reset. Each success starts a new timer; the reset
      // before it stopped the earlier one.
      Int32 showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);

      if (showTimeMilliseconds > 0) {
        timer = new DispatcherTimer();
        timer.Tick += TimerElapsed;
        timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
        timer.Start();
      }
    }

    private void ShowDeleteUserSuccess() {
      SuccessVisibility = Visibility.Visible;
      NewPassword = String.Empty;
      RepeatNewPassword = String.Empty;
      // Login is set to null last. Its setter does no reset for null, so the success marker set
      // above remains until the timer fires.
      Login = null;

      Int32 showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);

      if (showTimeMilliseconds > 0) {
        timer = new DispatcherTimer();
        timer.Tick += TimerElapsed;
        timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
        timer.Start();
      }
    }

    /// <summary>
    /// The lock text is rebuilt before showing success, so it matches the lock state just stored.
    /// </summary>
    private void ShowBlockUserSuccess() {
      CreateUserLockTextBinding();
      SuccessVisibility = Visibility.Visible;

      Int32 showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);

      if (showTimeMilliseconds > 0) {
        timer = new DispatcherTimer();
        timer.Tick += TimerElapsed;
        timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
        timer.Start();
      }
    }

    private void ShowActiveToSuccess() {
      SuccessVisibility = Visibility.Visible;

      Int32 showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);

      if (showTimeMilliseconds > 0) {
        timer = new DispatcherTimer();
        timer.Tick += TimerElapsed;
        timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
        timer.Start();
      }
    }

    /// <summary>
    /// A blocked user gets the Unlock text and any other user gets Lock, so the text names the
    /// opposite of the current state.
    /// </summary>
    private void CreateUserLockTextBinding() {
      String lockKey = IsUserBlocked ? TranslateHelper.RegisterKey("Unlock") : TranslateHelper.RegisterKey("Lock");
      Binding lockTextBinding = Translate.CreateTranslateBinding(lockKey);
      BindingOperations.SetBinding(this, ModifyUserViewModel.UserBlockedTextProperty, lockTextBinding);
    }

    /// <summary>
    /// A DispatcherTimer repeats until stopped. Stopping it here makes it fire once. The event
    /// runs on the UI thread.
    /// </summary>
    private void TimerElapsed(Object sender, EventArgs e) {
      ((DispatcherTimer)sender).Stop();
      ResetViewModel();
    }

    /// <summary>
    /// Hides every error and success marker. It does not touch the password fields, the error text
    /// binding or the lock text.
    /// </summary>
    private void ResetViewModel() {
      // A timer left from an earlier success would hide a newer message.
      if (timer != null) {
        timer.Stop();
      }
      RepeatNewPasswordErrorVisibility = Visibility.Collapsed;
      NewPasswordErrorVisibility = Visibility.Collapsed;
      ErrorVisibility = Visibility.Collapsed;
      SuccessVisibility = Visibility.Collapsed;
      SuccessPasswordVisibility = Visibility.Collapsed;
    }

    /// <summary>
    /// The message is used as the translation key for the shown text. Both password fields are
    /// cleared on every error, so the user must type them again.
    /// </summary>
    private void ShowError(String message) {
      ErrorVisibility = Visibility.Visible;
      Binding errorBinding = Translate.CreateTranslateBinding(message);
      BindingOperations.SetBinding(this, ModifyUserViewModel.ErrorMessageProperty, errorBinding);
      NewPassword = String.Empty;
      RepeatNewPassword = String.Empty;
      ShowRegisterErrorInfo(message);
    }

    /// <summary>
    /// Only an explicit false blocks. Null, which the getter returns for a non-Boolean value, lets
    /// the action proceed.
    /// </summary>
    private Boolean CheckRight() {
      if (HasUserRight == false) {
        ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
        return false;
      }
      return true;
    }

    #endregion

    #region implement IRefreshableViewModel

    /// <summary>
    /// Refresh only hides the markers and stops the timer; it does not reload Login.
    /// </summary>
    void IRefreshableViewModel.Refresh() {
      ResetViewModel();
    }

    #endregion
  }
}
