/*
 * User control that exposes the worker picked in its managers combo box as the SelectedWorker
 * dependency property, so a binding can read the current choice.
 */
using System.Windows;
using System.Windows.Controls;
using Belvatia.MelriRio.Common.Presentation.Shift.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.Shift.View
{
    /// <summary>
    /// Interaction logic for ChooseManager.xaml
    /// </summary>
    public partial class ChooseManager : UserControl
    {
        /// <summary>
        /// Defaults to null and has no change callback; the combo box selection handler is what
        /// writes it.
        /// </summary>
        public static readonly DependencyProperty SelectedWorkerProperty = DependencyProperty.Register("SelectedWorker", typeof(WorkerViewModel), typeof(ChooseManager), new UIPropertyMetadata(null));
        public WorkerViewModel SelectedWorker
        {
            get
            {
                return (WorkerViewModel)GetValue(SelectedWorkerProperty);
            }
            set
            {
                SetValue(SelectedWorkerProperty, value);
            }
        }

        public ChooseManager()
        {
            InitializeComponent();
        }

        private void ManagersComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly added item is taken, and only when it is a WorkerViewModel; a
            // selection change that adds nothing leaves the last worker in place.
            if (e.AddedItems != null && e.AddedItems.Count > 0 && e.AddedItems[0] is WorkerViewModel)
            {
                SelectedWorker = e.AddedItems[0] as WorkerViewModel;
            }
        }
    }
}
