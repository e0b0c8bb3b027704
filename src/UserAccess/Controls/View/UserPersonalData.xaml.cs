/*
 * Code-behind for a user control that only loads its XAML-defined content in the constructor; it
 * holds no logic or state of its own.
 */
using System.Windows.Controls;
using Belvatia.MelriRio.Common.Contract;
using Belvatia.MelriRio.Common.Data;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for UserPersonalData.xaml
    /// </summary>
    public partial class UserPersonalData : UserControl 
    {
        public UserPersonalData()
        {
            InitializeComponent();
        }
    }
}
