/*
 * Code-behind for a WPF user control; its constructor just loads the control's XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel;
using System.Windows.Controls.Primitives;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for UserRightsUsers.xaml
    /// </summary>
    public partial class UserRightsUsers : UserControl
    {


        public UserRightsUsers()
        {
            // Builds the element tree from the XAML, so named elements are null until this call
            // returns.
            this.InitializeComponent();
        }
    }
}
