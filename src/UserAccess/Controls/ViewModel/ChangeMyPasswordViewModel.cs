/*
 * Lets the signed-in user change his own password in three steps. First the old password is
 * checked by signing in and off on a separate AuthenticationConnector. Then the new password is
 * sent over the program's shared connector with the current session id. The outcome is shown by
 * switching visibility flags and a translated error message. The command can run only while
 * CanChangeMyPasswordExecute holds, and each attempt first hides the flags of the previous one.
 */
using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Belvatia.MelriRio.Common.Contract;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.Presentation.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    /// <summary>
    /// View model for the logged user changing his own password. The old password is checked by a
    /// sign-in of its own before the new one is sent.
    /// </summary>
    public class ChangeMyPasswordViewModel : BasePropertyChanged
    {
        private GenericCommand changeMyPasswordCommand;

        /// <summary>
        /// Every error and success flag starts Collapsed, so nothing is shown before the first
        /// attempt.
        /// </summary>
        private Visibility errorVisibility = Visibility.Collapsed;
        private string newPassword = string.Empty;
        private Visibility newPasswordErrorVisibility = Visibility.Collapsed;
        private string oldPassword = string.Empty;
        private Visibility oldPasswordErrorVisibility = Visibility.Collapsed;
        private string repeatNewPassword = string.Empty;
        private Visibility repeatNewPasswordErrorVisibility = Visibility.Collapsed;
        private Visibility successVisibility = Visibility.Collapsed;

        /// <summary>
        /// ErrorMessage, unlike the other properties, is a dependency property because ShowError
        /// attaches a binding to it rather than assigning a value, and a plain field could not take
        /// a binding.
        /// </summary>
        public static DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(object),
                                                                                     typeof(ChangeMyPasswordViewModel));

        #region Properties

        public string OldPassword
        {
            get { return oldPassword; }
            set
            {
                oldPassword = value;
                OnPropertyChanged(() => OldPassword);
            }
        }

        public Visibility OldPasswordErrorVisibility
        {
            get { return oldPasswordErrorVisibility; }
            set
            {
                oldPasswordErrorVisibility = value;
                OnPropertyChanged(() => OldPasswordErrorVisibility);
            }
        }

        public string NewPassword
        {
            get { return newPassword; }
            set
            {
                newPassword = value;
                OnPropertyChanged(() => NewPassword);
            }
        }

        public Visibility NewPasswordErrorVisibility
        {
            get { return newPasswordErrorVisibility; }
            set
            {
                newPasswordErrorVisibility = value;
                OnPropertyChanged(() => NewPasswordErrorVisibility);
            }
        }

        public string RepeatNewPassword
        {
            get { return repeatNewPassword; }
            set
            {
                repeatNewPassword = value;
                OnPropertyChanged(() => RepeatNewPassword);
            }
        }

        public Visibility RepeatNewPasswordErrorVisibility
        {
            get { return repeatNewPasswordErrorVisibility; }
            set
            {
                repeatNewPasswordErrorVisibility = value;
                OnPropertyChanged(() => RepeatNewPasswordErrorVisibility);
            }
        }

        public object ErrorMessage
        {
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

        /// <summary>
        /// Someone is logged in, no entry is blank and both new entries match exactly.
        /// </summary>
        public bool CanChangeMyPasswordExecute
        {
            get
            {
                // Whitespace counts as blank, and the new entries are compared exactly, case
                // included. "abc" against "ABC" gives false, and so does "  " as the old password.
                return GuiAuthenticationConnector.Instance.IsUserLoggedIn && !string.IsNullOrWhiteSpace(OldPassword) &&
                       !string.IsNullOrWhiteSpace(NewPassword) && NewPassword == RepeatNewPassword;
            }
        }

        public ICommand ChangeMyPasswordCommand
        {
            get
            {
                // The command is created on first read and kept. Its argument is ignored, and
                // whether it can run comes only from CanChangeMyPasswordExecute.
                return changeMyPasswordCommand ??
                       (changeMyPasswordCommand = new GenericCommand(ChangeMyPassword, canExecute => CanChangeMyPasswordExecute));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks the old password, then sets the new one for the logged user.
        /// </summary>
        public void ChangeMyPassword()
        {
            // Records how far the attempt got, so a refused password can be put down to the old
            // entry or the new one.
            bool oldPasswordChecked = false;
            try
            {
                // Hides the flags of the previous attempt before anything can fail, so only this
                // attempt's outcome shows.
                ResetViewModel();
                GuiAuthenticationConnector gui = GuiAuthenticationConnector.Instance;

                // A connector of its own, so the program's session stays as it is.
                var check = new AuthenticationConnector();
                // A wrong old password makes this Login throw, before the new password is sent.
                check.Login(new LoginInput { ClientType = ClientType.CustomerApplication, UserName = gui.LoggedUserName, UserHashedPassword = OldPassword });
                // Ends the checking session at once; only the shared connector's session is used
                // for the change.
                check.Logoff();
                oldPasswordChecked = true;

                // The change goes over the shared connector with the program's own session id, not
                // with one from the check above.
                gui.GetConnector().ChangePassword(new ChangePasswordInput
                {
                    CurrentUserSession = gui.LoggedUserData.SessionId,
                    UserName = gui.LoggedUserName,
                    UserNewPassword = NewPassword
                });

                SuccessVisibility = Visibility.Visible;
                // Clearing the entries afterwards also makes CanChangeMyPasswordExecute false
                // until all three are typed again.
                ClearPasswords();
            }
            catch (FaultException<UserInvalidPassword> ex)
            {
                // Refused before the check passed: the old password is wrong; after it: the new one.
                if (oldPasswordChecked)
                {
                    NewPasswordErrorVisibility = Visibility.Visible;
                    RepeatNewPasswordErrorVisibility = Visibility.Visible;
                }
                else
                {
                    OldPasswordErrorVisibility = Visibility.Visible;
                }
                ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure shows its message but marks no field, whatever
                // oldPasswordChecked holds.
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Leaves ErrorMessage's binding in place; it stays hidden through ErrorVisibility until
        /// ShowError binds a new one.
        /// </summary>
        private void ResetViewModel()
        {
            OldPasswordErrorVisibility = Visibility.Collapsed;
            NewPasswordErrorVisibility = Visibility.Collapsed;
            RepeatNewPasswordErrorVisibility = Visibility.Collapsed;
            ErrorVisibility = Visibility.Collapsed;
            SuccessVisibility = Visibility.Collapsed;
        }

        private void ClearPasswords()
        {
            OldPassword = string.Empty;
            NewPassword = string.Empty;
            RepeatNewPassword = string.Empty;
        }

        /// <summary>
        /// The message is used as a translation key; the passwords have to be typed again.
        /// </summary>
        private void ShowError(string message)
        {
            ErrorVisibility = Visibility.Visible;
            // The message text itself is the translation key, and a new binding replaces the one
            // from an earlier error.
            BindingOperations.SetBinding(this, ErrorMessageProperty, Translate.CreateTranslateBinding(message));
            // Passwords are cleared on every failure as well as on success, so no entry survives
            // an attempt.
            ClearPasswords();
        }

        #endregion
    }
}
