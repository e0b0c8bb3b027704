/*
 * Code-behind of the logoff menu button; it loads the markup and forwards clicks.
 */
using System.CodeDom.Compiler;
using System.Windows;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for InfragisticApplicationMenuLogoffButton.xaml
    /// </summary>
    public partial class InfragisticApplicationMenuLogoffButton
    {
        public InfragisticApplicationMenuLogoffButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every click calls Logout.Logout, with no check of login state here.
        /// </summary>
        private void LogoutClick(object sender, RoutedEventArgs e)
        {
            Logout.Logout();
        }
    }
}
