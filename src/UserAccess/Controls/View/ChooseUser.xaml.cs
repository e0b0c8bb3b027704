/*
 * Lets the user pick a user from a combo box. The control uses its own ChooseUserViewModel as
 * DataContext and copies that view model's selection into the SelectedUser dependency property.
 * SelectedUser binds two-way by default and pushes to its source on every change. The user list is
 * reloaded from the view model each time the drop-down opens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel;

using Belvatia.MelriRio.Common.Contract.Authentication;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    public partial class ChooseUser : UserControl
    {
        private ChooseUserViewModel _vm;

        /// <summary>
        /// AffectsRender and AffectsParentMeasure make a new selection trigger a re-render and a
        /// re-measure of the parent layout.
        /// </summary>
        public static readonly DependencyProperty SelectedUserProperty = DependencyProperty.Register("SelectedUser", typeof(UserContainer), typeof(ChooseUser), 
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                AffectsRender = true,
                AffectsParentMeasure = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Browsable(true)]
        public UserContainer SelectedUser
        {
            get { return (UserContainer)GetValue(SelectedUserProperty); }
            set { SetValue(SelectedUserProperty, value); }
        }

        public ChooseUser()
        {
            InitializeComponent();
            _vm = new ChooseUserViewModel();
            // Any binding on this control that has no explicit source resolves against the private
            // view model, not against the parent's DataContext.
            this.DataContext = this._vm;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection flows outward only: nothing in this class copies a value set on
            // SelectedUser back into the view model.
            this.SelectedUser = this._vm.SelectedUser;
        }

        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Reloading on every open means users added after the control was created still show
            // up in the list.
            _vm.UpdateAllUsers();
        }
    }
}
