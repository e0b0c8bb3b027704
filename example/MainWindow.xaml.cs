using System.Windows;

namespace Belvatia.MelriRio.Example
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
