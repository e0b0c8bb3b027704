/*
 * Code-behind for a WPF user control; this part only builds the interface declared in its XAML
 * when the control is constructed.
 */
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View;
using System.Windows.Controls;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for ChangeMyPassword.xaml
    /// </summary>
    public partial class ChangeMyPassword : UserControl
    {
        public ChangeMyPassword()
        {
            // Loads the XAML-defined content, so named child elements stay null until this call
            // has run.
            InitializeComponent();
        }
    }
}
