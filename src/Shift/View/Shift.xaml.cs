using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.Shift.View
{
    /// <summary>
    /// Interaction logic for Shift.xaml
    /// </summary>
    public partial class Shift
    {
        public Shift()
        {
            // Builds the layout declared in Shift.xaml for this partial class.
            InitializeComponent();
        }
    }
}
