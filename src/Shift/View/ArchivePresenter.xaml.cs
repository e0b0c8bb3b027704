namespace Belvatia.MelriRio.Common.Presentation.Shift.View {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using Belvatia.MelriRio.Common.Contract;
    using Belvatia.MelriRio.Common.Contract.Device;
    using Belvatia.MelriRio.Common.Presentation.Shift.ViewModel;
    using Belvatia.MelriRio.Common.Contract.ShiftManagement;

    /// <summary>
    /// Interaktionslogik für Archive.xaml
    /// </summary>
    public partial class Archive : UserControl {

        #region "    Constructors and Destructors"

        /// <summary>
        /// Initializes a new instance of the Archive class.
        /// </summary>
        public Archive() {
            // Loads Archive.xaml and assigns the named fields such as CaptionLabel and
            // TimeLineRepeater; they stay null until this call, so it must run first.
            InitializeComponent();
        }

        #endregion

    }
}
