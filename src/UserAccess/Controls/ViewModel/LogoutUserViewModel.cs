/*
 * Offers a logout command that is enabled while the authentication connector reports a logged-in
 * user. The constructor binds CanLogoutUserExecute to that connector's IsUserLoggedIn, the
 * command's can-execute reads it, and running the command calls Logoff on the same connector.
 */
using System.Windows;
using System.Windows.Input;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Helper.Translation;
using Belvatia.MelriRio.Common.Security.Domains;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    public class LogoutUserViewModel : BasePropertyChanged
    {
        #region fields

        private GenericCommand logoutUserCommand;
        
        #endregion

        #region properties

        /// <summary>
        /// Registered without metadata, so it reads false until the binding supplies a value.
        /// </summary>
        public static DependencyProperty CanLogoutUserExecuteProperty = DependencyProperty.Register("CanLogoutUserExecute", typeof(bool), typeof(LogoutUserViewModel));
        /// <summary>
        /// Has no setter; only the binding changes it.
        /// </summary>
        public bool CanLogoutUserExecute { get { return (bool)GetValue(CanLogoutUserExecuteProperty); } }

        #endregion

        #region constructor

        public LogoutUserViewModel()
        {
            System.Windows.Data.Binding canLogoutUserBinding = new System.Windows.Data.Binding
            {
                Source = GuiAuthenticationConnector.Instance,
                Path = new PropertyPath("IsUserLoggedIn")
            };

            // Made per instance, so each view model tracks login state from its creation.
            System.Windows.Data.BindingOperations.SetBinding(this, LogoutUserViewModel.CanLogoutUserExecuteProperty, canLogoutUserBinding);
        }

        #endregion

        #region command properties

        /// <summary>
        /// Built once on first read; the can-execute check ignores its parameter.
        /// </summary>
        public ICommand LogoutUserCommand { get { return logoutUserCommand ?? (logoutUserCommand = new GenericCommand(LogoutUser, canExecute => CanLogoutUserExecute)); } }

        #endregion

        #region command methods

        public void LogoutUser()
        {
            GuiAuthenticationConnector.Instance.Logoff();
        }

        #endregion
    }
}
