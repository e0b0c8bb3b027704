/*
 * Code-behind for the ModifyUser user control; its constructor only loads the content defined in
 * XAML.
 */
using System.Windows.Controls;


namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for ModifyUser.xaml
    /// </summary>
    public partial class ModifyUser : UserControl
    {
        public ModifyUser()
        {
            InitializeComponent();
        }
    }
}
