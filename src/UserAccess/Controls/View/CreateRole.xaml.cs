/*
 * Code-behind for a user control that exposes a selection through a SelectedItem dependency
 * property. A selection-change handler copies each new value into that property, and bindings on
 * the control can read it from there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaktionslogik für CreateRole.xaml
    /// </summary>
    public partial class CreateRole : UserControl
    {
        public CreateRole()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Identifies the SelectedItem dependency property
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(CreateRole),
               new FrameworkPropertyMetadata
               {
                   BindsTwoWayByDefault = false,
                   AffectsRender = true,
                   AffectsParentMeasure = true,
                   DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
               });

        /// <summary>
        /// Gets/sets the SelectedItem value.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Bindable(true)]
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set
            {
                // The metadata sets BindsTwoWayByDefault to false, so a binding on SelectedItem
                // carries this value back to its source only when declared with Mode TwoWay; it
                // then updates at once because of the PropertyChanged trigger.
                SetValue(SelectedItemProperty, value);
            }
        }

        private void DomainListSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Passes e.NewValue unchanged, so SelectedItem takes whatever object type the event
            // sender reports.
            this.SelectedItem = e.NewValue;
        }
    }
}
