using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;

namespace Belvatia.MelriRio.Common.Presentation.NotifyLogAppender
{
    /// <summary>
    /// Interaction logic for NotifyLogAppender.xaml
    /// </summary>
    public partial class NotifyLogAppender : UserControl
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public NotifyLogAppender()
        {
            // This assigns LogDataGrid from the markup, so LogGrid returns null until it runs.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the log grid
        /// </summary>
        public DataPresenterBase LogGrid
        {
            get
            {
                // Returns the XamDataGrid typed as DataPresenterBase, so callers depend only on
                // the base type.
                return LogDataGrid;
            }
        }
    }
}
