/*
 * WPF tree view control that shows the shared EmsContainer's hierarchical items, rebinding them
 * whenever the container raises its initialized event.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.View
{
    /// <summary>
    /// Interaction logic for EmsTreeViewControl.xaml
    /// </summary>
    public partial class EmsTreeView : UserControl
    {
        public EmsTreeView()
        {
            InitializeComponent();
            // Subscribes after InitializeComponent, which creates TreeControl; each raised event
            // replaces the tree's item source with a fresh result.
            EmsContainer.Instance.InitializedEvent += (sender, e) => TreeControl.ItemsSource = EmsContainer.Instance.GetHierarchicalItems();
            // Binds once now as well, so items appear without waiting for the event.
            TreeControl.ItemsSource = EmsContainer.Instance.GetHierarchicalItems();
        }
    }
}
