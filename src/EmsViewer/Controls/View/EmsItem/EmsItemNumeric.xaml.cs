/*
 * Code-behind for a user control with no logic of its own; its constructor only loads the
 * markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.View.EmsItem
{
    /// <summary>
    /// Interaktionslogik für EmsItemNumeric.xaml
    /// </summary>
    public partial class EmsItemNumeric : UserControl
    {
        public EmsItemNumeric()
        {
            InitializeComponent();
        }
    }
}
