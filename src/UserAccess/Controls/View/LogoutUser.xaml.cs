namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for LogoutUser.xaml
    /// </summary>
    public partial class LogoutUser
    {
        public LogoutUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Logs the user off through the view model's command, if someone is logged in.
        /// </summary>
        public void Logout()
        {
            if (logoutUserVM.LogoutUserCommand.CanExecute(null))
            {
                logoutUserVM.LogoutUserCommand.Execute(null);
            }
        }
    }
}
