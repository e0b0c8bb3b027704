#region Using directives

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for ChooseGroup.xaml
    /// </summary>
    public partial class ChooseGroup
    {
        #region private fields

        private readonly ChooseGroupViewModel vm;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ChooseGroup"/> class.
        /// </summary>
        public ChooseGroup()
        {
            this.InitializeComponent();
            this.vm = new ChooseGroupViewModel();

            // This replaces the inherited DataContext. The inner ComboBox binds to the view model,
            // and so does any binding a parent sets on this control unless it names its own
            // source.
            this.DataContext = this.vm;
        }

        #region Dependency Properties

        /// <summary>
        /// Two-way by default with a PropertyChanged trigger, so a plain binding on SelectedGroup
        /// or SelectedGroupRoles writes back as soon as the selection handler sets it.
        /// </summary>
        public static readonly DependencyProperty SelectedGroupProperty = DependencyProperty.Register("SelectedGroup", typeof(GroupContainer), typeof(ChooseGroup), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, AffectsRender = true, AffectsParentMeasure = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        public static readonly DependencyProperty SelectedGroupRolesProperty = DependencyProperty.Register("SelectedGroupRoles", typeof(IList<RoleContainer>), typeof(ChooseGroup), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, AffectsRender = true, AffectsParentMeasure = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// Gets or sets the SelectedGroup.
        /// </summary>
        /// <value>
        /// The SelectedGroup.
        /// </value>
        [Browsable(true), Bindable(true)]
        public GroupContainer SelectedGroup
        {
            get { return (GroupContainer)this.GetValue(SelectedGroupProperty); }
            set { this.SetValue(SelectedGroupProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SelectedGroupRoles.
        /// </summary>
        /// <value>
        /// The SelectedGroupRoles.
        /// </value>
        [Browsable(true), Bindable(true)]
        public IList<RoleContainer> SelectedGroupRoles
        {
            get { return (IList<RoleContainer>)this.GetValue(SelectedGroupRolesProperty); }
            set { this.SetValue(SelectedGroupRolesProperty, value); }
        }
        #endregion

        /// <summary>
        /// Handles the SelectionChanged event of the ComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The ComboBox's SelectedItem binding has already pushed the new item to the view
            // model before this event is raised, so vm.SelectedGroup holds the new selection here.
            this.SelectedGroup = this.vm.SelectedGroup;
            this.SelectedGroupRoles = this.vm.SelectedGroupRoles;
        }

        /// <summary>
        /// Handles the DropDownOpened event of the ComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ComboBoxDropDownOpened(object sender, System.EventArgs e)
        {
            // Runs on every open, so the list is reloaded each time rather than once at
            // construction.
            this.vm.UpdateAllGroups();
        }
    }
}
