/*
 * Wraps a role picker whose state lives in a private ChooseRoleViewModel that serves as its
 * DataContext. It republishes the chosen role and that role's rights through two dependency
 * properties that bind two-way by default. The view model's role list is refreshed each time the
 * drop-down opens. After each selection change, the control copies the view model's selected role
 * and rights into its own properties so that outer bindings receive them. Values flow only
 * outward: the control writes SelectedRole and SelectedRoleRights but never reads them back into
 * the view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// used for selecting one role from available roles
    /// </summary>
    public partial class ChooseRole : UserControl
    {
        /// <summary>
        /// Created in the constructor and never replaced, so both handlers work with the same
        /// instance that is set as DataContext.
        /// </summary>
        private readonly ChooseRoleViewModel vm;

        #region Constructors (1)
      
        /// <summary>
        /// user control constructor
        /// </summary>
        public ChooseRole()
        {
            InitializeComponent();
            vm = new ChooseRoleViewModel();
            // Setting DataContext locally stops an outer DataContext from being inherited, so
            // bindings placed on this control's own properties in outer markup resolve against
            // this view model unless they name a source.
            DataContext = vm;
        }

        #endregion Constructors 
        #region DependencyProperties
        #region SelectedRole

        /// <summary>
        /// BindsTwoWayByDefault together with the PropertyChanged trigger means a plain outer
        /// binding writes each new selection straight back to its source without naming Mode or
        /// UpdateSourceTrigger; with no default given, the value starts as null.
        /// </summary>
        public static readonly DependencyProperty SelectedRoleProperty = DependencyProperty.Register(
            "SelectedRole"
            , typeof(RoleContainer)
            , typeof(ChooseRole)
            , new FrameworkPropertyMetadata
                {  
                    BindsTwoWayByDefault = true,
                    AffectsRender = true,
                    AffectsParentMeasure=true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger
                    .PropertyChanged
                }
            );
        #endregion SelectedRole
        #region SelectedRole

        /// <summary>
        /// Uses the same metadata as SelectedRole, so the rights list is pushed to the bound source
        /// as soon as it is assigned; only replacing the whole list reference counts as a change,
        /// and edits inside the list raise nothing.
        /// </summary>
        public static readonly DependencyProperty SelectedRoleRightsProperty = DependencyProperty.Register(
            "SelectedRoleRights"
            , typeof(IList<RightContainer>)
            , typeof(ChooseRole)
            , new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    AffectsRender = true,
                    AffectsParentMeasure=true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                }
            );
        #endregion SelectedRole
        #endregion ViewModel

        #region Properties

        #region SelectedRole

        /// <summary>
        /// Browsable and Bindable only describe the property to designers and binding tools; the
        /// value itself is stored in the dependency property.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Bindable(true)]
        public RoleContainer SelectedRole
        {
            get
            {
                return (RoleContainer)GetValue(SelectedRoleProperty);
            }
            set
            {
                SetValue(SelectedRoleProperty, value);
            }
        }
        #endregion SelectedRole

        #region SelectedRoleRights

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Browsable(true)]
        public IList<RightContainer> SelectedRoleRights
        {
            get
            {
                return (IList<RightContainer>)GetValue(SelectedRoleRightsProperty);
            }
            set
            {
                SetValue(SelectedRoleRightsProperty, value);
            }
        }
        #endregion SelectedRoleRights
        #endregion DependencyProperties

        #region Methods

        #region EventHandling

        /// <summary>
        /// loads role rights for selected role
        /// </summary>
        /// <param name="sender">
        /// source of event
        /// </param>
        /// <param name="e">
        /// selection changed event parameters
        /// </param>
        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies whatever the view model holds when the event fires; these assignments are
            // what push the choice out through the two-way bindings.
            SelectedRole = vm.SelectedRole;
            SelectedRoleRights = vm.SelectedRoleRights;
        }

        /// <summary>
        /// invoked when drop down is opened
        /// </summary>
        /// <param name="sender">
        /// event source
        /// </param>
        /// <param name="e">
        /// event
        /// </param>
        private void ComboBoxDropDownOpened(object sender, System.EventArgs e)
        {
            // Asks the view model to refresh its roles on every opening rather than once at load.
            vm.UpdateAllRoles();
        }

        #endregion EventHandling

        #endregion Methods     
    }
}
