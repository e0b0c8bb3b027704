/*
 * WPF user control whose constructor only loads the layout declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for RegisterRight.xaml
    /// </summary>
    public partial class RegisterRight : UserControl
    {
        public RegisterRight()
        {
            // InitializeComponent is generated from the XAML; without this call the control shows
            // no content.
            this.InitializeComponent();
        }
    }
}
