/*
 * WPF user control code-behind; its constructor only loads the layout defined in the XAML markup.
 */
using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.View.EmsItem
{
    /// <summary>
    /// Interaction logic for EmsItemDateTime.xaml
    /// </summary>
    public partial class EmsItemDateTime : UserControl
    {
        public EmsItemDateTime()
        {
            InitializeComponent();
        }
    }
}
