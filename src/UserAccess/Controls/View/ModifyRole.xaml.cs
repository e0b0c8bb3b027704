/*
 * User control that copies the new selection of its domain list into the SelectedItem dependency
 * property, which other elements can bind to.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for ModifyRole.xaml
    /// </summary>
    public partial class ModifyRole : UserControl 
    {
        /// <summary>
        /// Bindings are one-way unless set otherwise and update their source on each change; a new
        /// value also causes a new render and a measure of the parent.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(ModifyRole), new FrameworkPropertyMetadata()
        {
            BindsTwoWayByDefault = false,
            DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            AffectsRender = true,
            AffectsParentMeasure = true
        });
        [Bindable(true)]
        [Browsable(true)]
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }

        public ModifyRole()
        {
            InitializeComponent();
            
        }

        private void DomainList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // NewValue is stored as it is, including null when nothing is selected.
            SelectedItem = e.NewValue;
        }
    }
}
