/*
 * Code-behind for the UserRightsRoles WPF control; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for UserRightsRoles.xaml
    /// </summary>
    public partial class UserRightsRoles : UserControl
    {
        public UserRightsRoles()
        {
            InitializeComponent();
        }
    }
}
