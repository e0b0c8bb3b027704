using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.FaultContract;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using System.Windows.Input;
using Belvatia.MelriRio.Common.Security.Domains;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    /// <summary>
    /// View model for creating a new user.
    /// </summary>
    public class CreateUserViewModel : BasePropertyChanged, IRefreshableViewModel
    {
        private DispatcherTimer timer;
        private GenericCommand createUserCommand;

        private Visibility createSuccessVisibility = Visibility.Collapsed;
        private Visibility errorVisibility = Visibility.Collapsed;
        private string login = string.Empty;
        private Visibility loginErrorVisibility = Visibility.Collapsed;
        private string password = string.Empty;
        private Visibility passwordErrorVisibility = Visibility.Collapsed;
        private string repeatPassword = string.Empty;
        private Visibility repeatPasswordErrorVisibility = Visibility.Collapsed;

        /// <summary>
        /// Error message and user right are dependency properties so that bindings can target them:
        /// the translation binding in ShowError and the security binding in the constructor.
        /// </summary>
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(object),
                                                                                     typeof(CreateUserViewModel));
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register("HasUserRight", typeof(object),
                                                                                        typeof(CreateUserViewModel));

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateUserViewModel"/> class.
        /// </summary>
        public CreateUserViewModel()
        {
            //Security
            var securityBinding =
                    GuiAuthenticationConnector.CreateSecurityBinding(DomainHelper.Domains.Authentication.UserManagement.CreateUser);
            // Keeps HasUserRight in step with the logged-in user's right to create users.
            BindingOperations.SetBinding(this, HasUserRightProperty, securityBinding);
        }

        /// <summary>
        /// Gets or sets the login.
        /// </summary>
        /// <value>
        /// The login.
        /// </value>
        public string Login
        {
            get
            {
                return login;
            }
            set
            {
                login = value;
                OnPropertyChanged(() => Login);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [login error visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [login error visibility]; otherwise, <c>false</c>.
        /// </value>
        public Visibility LoginErrorVisibility
        {
            get
            {
                return loginErrorVisibility;
            }
            set
            {
                loginErrorVisibility = value;
                OnPropertyChanged(() => LoginErrorVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                OnPropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [password error visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [password error visibility]; otherwise, <c>false</c>.
        /// </value>
        public Visibility PasswordErrorVisibility
        {
            get
            {
                return passwordErrorVisibility;
            }
            set
            {
                passwordErrorVisibility = value;
                OnPropertyChanged(() => PasswordErrorVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the repeat password.
        /// </summary>
        /// <value>
        /// The repeat password.
        /// </value>
        public string RepeatPassword
        {
            get
            {
                return repeatPassword;
            }
            set
            {
                repeatPassword = value;
                OnPropertyChanged(() => RepeatPassword);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [repeat password error visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [repeat password error visibility]; otherwise, <c>false</c>.
        /// </value>
        public Visibility RepeatPasswordErrorVisibility
        {
            get
            {
                return repeatPasswordErrorVisibility;
            }
            set
            {
                repeatPasswordErrorVisibility = value;
                OnPropertyChanged(() => RepeatPasswordErrorVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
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
        /// Gets or sets a value indicating whether [error visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [error visibility]; otherwise, <c>false</c>.
        /// </value>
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
        /// Gets a value indicating whether this instance can create user execute.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can create user execute; otherwise, <c>false</c>.
        /// </value>
        public bool CanCreateUserExecute
        {
            get
            {
                // Whitespace-only fields count as empty. Both passwords must match exactly, case
                // included.
                return !string.IsNullOrWhiteSpace(Login) && !string.IsNullOrWhiteSpace(Password) &&
                       !string.IsNullOrWhiteSpace(RepeatPassword) && Password == RepeatPassword;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [create success visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [create success visibility]; otherwise, <c>false</c>.
        /// </value>
        public Visibility CreateSuccessVisibility
        {
            get
            {
                return createSuccessVisibility;
            }
            set
            {
                createSuccessVisibility = value;
                OnPropertyChanged(() => CreateSuccessVisibility);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has right to create a user.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has user right]; otherwise, <c>false</c>.
        /// </value>
        public Nullable<Boolean> HasUserRight
        {
            // Null when the binding has supplied no bool yet.
            get { return GetValue(HasUserRightProperty) as Nullable<Boolean>; }
            set
            {
                SetValue(HasUserRightProperty, value);
                OnPropertyChanged(() => HasUserRight);
            }
        }

        /// <summary>
        /// Creates user
        /// </summary>
        public  ICommand CreateUserCommand
        {
            get
            {
                return createUserCommand ??
                       (createUserCommand = new GenericCommand(CreateUser, canCreateUser => CanCreateUserExecute));
            }
        }

        /// <summary>
        /// Creates a new user.
        /// </summary>
        public void CreateUser()
        {
            // Only an explicit false blocks the call. Null, when the right is not yet known, goes
            // on to the service.
            if(HasUserRight == false)
            {
                ShowError(TranslateHelper.RegisterKey("You do not have right to perform this operation."));
                return;
            }

            try
            {
                // Earlier errors and the success message are cleared before each attempt.
                ResetViewModel();

                var createUserInput = new CreateUserInput {UserName = Login, UserPassword = Password,
                                                           CurrentUserSession = GuiAuthenticationConnector.Instance.LoggedUserData.SessionId};

                GuiAuthenticationConnector.Instance.GetConnector().CreateUser(createUserInput);

                ShowCreateSuccess();
            }
            catch (FaultException<UserInvalidLogin> ex)
            {
                LoginErrorVisibility = Visibility.Visible;
                ShowError(ex.Message);
            }
            catch (FaultException<UserInvalidPassword> ex)
            {
                PasswordErrorVisibility = Visibility.Visible;
                RepeatPasswordErrorVisibility = Visibility.Visible;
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

        private void ResetViewModel()
        {
            // A timer left from an earlier success would hide a newer message.
            if (timer != null)
            {
                timer.Stop();
            }
            LoginErrorVisibility = Visibility.Collapsed;
            PasswordErrorVisibility = Visibility.Collapsed;
            RepeatPasswordErrorVisibility = Visibility.Collapsed;
            ErrorVisibility = Visibility.Collapsed;
            CreateSuccessVisibility = Visibility.Collapsed;
        }

        private void ShowCreateSuccess()
        {
            CreateSuccessVisibility = Visibility.Visible;
            Login = string.Empty;
            Password = string.Empty;
            RepeatPassword = string.Empty;

            // The default is 1500 ms. Zero or less starts no timer, so the success message stays
            // until the next reset.
            var showtimeMs = AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500);
            if (showtimeMs > 0)
            {
                // A new timer is made for each success. An earlier timer was already stopped by
                // the reset that comes before every outcome.
                timer = new DispatcherTimer();
                timer.Tick += TimerElapsed;
                timer.Interval = TimeSpan.FromMilliseconds(showtimeMs);
                timer.Start();
            }
        }

        /// <summary>
        /// Tick is raised on the UI thread, so ResetViewModel runs there.
        /// </summary>
        private void TimerElapsed(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            ResetViewModel();
        }

        private void ShowError(string message)
        {
            ErrorVisibility = Visibility.Visible;
            // The message is used as a translation key. The new binding replaces any previous one
            // on ErrorMessage.
            var errorMessBinding = Translate.CreateTranslateBinding(message);
            BindingOperations.SetBinding(this, ErrorMessageProperty, errorMessBinding);
            // Both passwords are cleared on every error, so the user has to type them again.
            Password = string.Empty;
            RepeatPassword = string.Empty;
        }

        void IRefreshableViewModel.Refresh()
        {
            // Only the passwords are cleared; the login and any messages stay.
            Password = string.Empty;
            RepeatPassword = string.Empty;
        }      
    }   
}
