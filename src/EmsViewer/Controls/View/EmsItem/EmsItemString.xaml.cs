#region namespaces

#region system namespaces

using System.Windows;
using System.Windows.Controls;

#endregion system namespaces

#endregion namespaces

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.View.EmsItem
{
    /// <summary>
    /// Interaktionslogik für EmsItemString.xaml
    /// </summary>
    public partial class EmsItemString : UserControl
    {
        // ----------------------------------------------------------------------
        #region construction and initializaton

        /// <summary>
        /// Initializes a new instance of the <see cref="EmsItemString"/> class.
        /// </summary>
        public EmsItemString()
        {
            // Loads the XAML and assigns the ValueToSet field; before this runs ValueToSet is
            // null, so it must come before any access to it.
            this.InitializeComponent();
        }

        #endregion construction and initializaton
    }
}
