/*
 * Code-behind of the login menu button; its constructor only loads the button's markup through
 * InitializeComponent.
 */
using System.CodeDom.Compiler;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for InfragisticApplicationMenuLoginButton.xaml
    /// </summary>
    public partial class InfragisticApplicationMenuLoginButton
    {
        public InfragisticApplicationMenuLoginButton()
        {
            InitializeComponent();
        }
    }
}
