using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Contract;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Logging;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.ViewModel;


namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    /// <summary>
    /// Signs a user in with name and hashed password and stores the returned session data on the
    /// connector. It warns when the account expires soon and otherwise shows a short success state
    /// before requesting close.
    /// </summary>
    public class LoginUserViewModel : BasePropertyChanged
    {
        #region Fields

        private DispatcherTimer timer;

        #endregion

        #region Constructors

        public LoginUserViewModel()
        {
        }

        #endregion

        #region Fields

        private Visibility errorVisibility = Visibility.Collapsed;

        private string hashedPassword = string.Empty;

        private string login = string.Empty;

        private Visibility loginErrorVisibility = Visibility.Collapsed;

        private Visibility loginSuccessVisibility = Visibility.Collapsed;

        private Visibility passwordErrorVisibility = Visibility.Collapsed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the login.
        /// </summary>
        /// <value>The login.</value>
        public string Login
        {
            get { return login; }
            set 
            {
               login = value;
               OnPropertyChanged(() => Login);
            }
        }

        /// <summary>
        /// Gets or sets the login error visibility.
        /// </summary>
        /// <value>The login error visibility.</value>
        public Visibility LoginErrorVisibility
        {
            get { return loginErrorVisibility; }
            set
            {
                loginErrorVisibility = value;
                OnPropertyChanged(()=>LoginErrorVisibility);
            }            
        }

        /// <summary>
        /// Gets or sets the hashed password.
        /// </summary>
        /// <value>The hashed password.</value>
        public string HashedPassword
        {
            get { return hashedPassword; }
            set 
            { 
                hashedPassword = value;
                OnPropertyChanged(() => HashedPassword);
            }
        }

        /// <summary>
        /// Gets or sets the password error visibility.
        /// </summary>
        /// <value>The password error visibility.</value>
        public Visibility PasswordErrorVisibility
        {
            get { return passwordErrorVisibility; }
            set
            {
                passwordErrorVisibility = value;
                OnPropertyChanged(() => PasswordErrorVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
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

        /// <summary>
        /// Gets or sets the error visibility.
        /// </summary>
        /// <value>The error visibility.</value>
        public Visibility ErrorVisibility
        {
            get { return errorVisibility; }
            set 
            { 
                errorVisibility = value;
                OnPropertyChanged(() => ErrorVisibility);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can login user execute.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can login user execute; otherwise, <c>false</c>.
        /// </value>
        public bool CanLoginUserExecute
        {
            get
            {
                // Both fields must contain non-whitespace text. ShowError and a successful login
                // clear HashedPassword, which disables the command until the password is entered
                // again.
                return !string.IsNullOrWhiteSpace(Login) && !string.IsNullOrWhiteSpace(HashedPassword);
            }
        }

        /// <summary>
        /// Gets or sets the login success visibility.
        /// </summary>
        /// <value>The login success visibility.</value>
        public Visibility LoginSuccessVisibility
        {
            get { return loginSuccessVisibility; }
            set 
            { 
                loginSuccessVisibility = value;
                OnPropertyChanged(() => LoginSuccessVisibility);
            }
        }

        /// <summary>
        /// A property that defines the login user command.
        /// It defines a new command and specifies the delegates for the execute and the canExecute properties.
        /// </summary>
        /// <returns>
        /// An ICommand that represents the loginUserCommand. 
        /// </returns>
        public ICommand LoginUserCommand
        {
            get
            {
                return loginUserCommand ?? (loginUserCommand = new GenericCommand(LoginUser, canExecute => CanLoginUserExecute));
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Occurs when this instance request close.
        /// </summary>
        public event Action RequestClose;

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public virtual void Close()
        {
            if (RequestClose != null)
            {
                // With no subscriber nothing closes.
                RequestClose();
            }
        }

        /// <summary>
        /// Logins the user.
        /// </summary>
        public void LoginUser()
        {
            try
            {
                ResetViewModel();
                var loginInput = new LoginInput
                {
                    ClientType = ClientType.CustomerApplication,
                    UserName = Login,
                    UserHashedPassword = HashedPassword
                };

                // A null result changes nothing: no message is shown and the dialog stays open.
                var userData = GuiAuthenticationConnector.Instance.Login(loginInput);

                if (userData != null)
                {
                    // The session is stored before the expiry check, so the user is signed in even
                    // when the warning is shown.
                    GuiAuthenticationConnector.Instance.LoggedUserData = userData;

                    if (userData.ActiveTo.HasValue)
                    {
                        // The default is 7 days. Zero or less turns the warning off.
                        int expiresBeforeDays = AppConfigReader.ReadInt(AppConfigReader.ExpiresBeforeDays, 7);
                        if (expiresBeforeDays > 0)
                        {
                            // ActiveTo is compared with UTC now. For example, ActiveTo three days
                            // ahead with a limit of 7 shows the warning, and a date already past
                            // gives a negative span and warns as well.
                            if (userData.ActiveTo.Value - DateTime.UtcNow <= TimeSpan.FromDays(expiresBeforeDays))
                            {
                                // The warning goes through ShowError, which also clears
                                // HashedPassword. The return skips the success log, the credential
                                // reset and Close.
                                ShowError(string.Format(TranslateHelper.RegisterKey("Successfully logged. Your account will expire on {0}"), userData.ActiveTo.Value.ToLocalTime()));
                                return;
                            }
                        }
                    }
                    LoggerHost.Log.Info(string.Format("{0} is successfully logged in", GuiAuthenticationConnector.Instance.LoggedUserName));

                    ShowLoginSuccess();
                }                
            }
            catch (FaultException<UserInvalidLogin> exception)
            {                
                ShowError(exception.Message);
                LoginErrorVisibility = Visibility.Visible;
            }
            catch (FaultException<UserInvalidPassword> exception)
            {
                ShowError(exception.Message);
                PasswordErrorVisibility = Visibility.Visible;
            }
            catch (FaultException exception)
            {
                ShowError(exception.Message);
            }
            catch (CommunicationObjectFaultedException exception)
            {
                // A faulted channel cannot be reused, so the connector is restarted. Faults and
                // timeouts keep it.
                GuiAuthenticationConnector.Instance.RestartConnector();
                ShowError(exception.Message);
            }
            catch (TimeoutException exception)
            {
                ShowError(exception.Message);                
            }
            catch (CommunicationException exception)
            {
                GuiAuthenticationConnector.Instance.RestartConnector();
                ShowError(exception.Message);
            }
            catch (Exception exception)
            {
                ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Shows the login success state and closes the view afterwards.
        /// </summary>
        private void ShowLoginSuccess()
        {
            LoginSuccessVisibility = Visibility.Visible;
            // Credentials are cleared at once, so the fields are already empty while the success
            // message shows.
            Login = string.Empty;
            HashedPassword = string.Empty;
            // With zero or less, the view resets and closes immediately without a success delay.
            int showTimeMilliseconds = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds,1500);
            if (showTimeMilliseconds > 0)
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                timer = new DispatcherTimer();
                timer.Tick += TimerElapsed;
                timer.Interval = TimeSpan.FromMilliseconds(showTimeMilliseconds);
                timer.Start();
                return;
            }
            ResetViewModel();
            Close();
        }

        /// <summary>
        /// Handles the Tick event of the timer.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TimerElapsed(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // A DispatcherTimer ticks on the UI thread, so the reset and RequestClose run there.
            ResetViewModel();
            Close();
        }

        /// <summary>
        /// Resets for next using.
        /// </summary>
        private void ResetViewModel()
        {
            LoginErrorVisibility = Visibility.Collapsed;
            PasswordErrorVisibility = Visibility.Collapsed;
            ErrorVisibility = Visibility.Collapsed;
            LoginSuccessVisibility = Visibility.Collapsed;
        }
        
        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="message">The message.</param>
        private void ShowError(string message)
        {
            ErrorVisibility = Visibility.Visible;
            System.Windows.Data.Binding bindingSource = Translate.CreateTranslateBinding(message);
            System.Windows.Data.BindingOperations.SetBinding(this, ErrorMessageProperty, bindingSource);
            // Every failure forces the password to be entered again.
            HashedPassword = string.Empty;

        }

        #endregion

        /// <summary>
        /// Contains information how the LoginUser command should behave.
        /// </summary>
        private GenericCommand loginUserCommand;

        /// <summary>
        /// ErrorMessageProperty
        /// </summary>
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(object), typeof(LoginUserViewModel));
    }
}
