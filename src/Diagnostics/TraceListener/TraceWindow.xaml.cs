using System.Windows;

namespace Belvatia.MelriRio.Common.Presentation.Diagnostics.TraceListener
{
    /// <summary>
    /// Interaction logic for TraceWindow.xaml
    /// </summary>
    public partial class TraceWindow : Window
    {
        public TraceWindow()
        {
            // Builds the window from TraceWindow.xaml; this must run before anything uses its
            // markup.
            this.InitializeComponent();
        }
    }
}
