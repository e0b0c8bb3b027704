/*
 * Code-behind for a user control that only loads its XAML markup and adds no behavior.
 */
using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.View
{
    /// <summary>
    /// Interaction logic for EmsPresenter.xaml
    /// </summary>
    public partial class EmsPresenter : UserControl
    {
        public EmsPresenter()
        {
            // Loads the markup; named elements in the XAML stay null until this call.
            this.InitializeComponent();
        }
    }
}
