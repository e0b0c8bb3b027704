namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.View.EmsItem
{
    /// <summary>
    /// Interaction logic for EmsItemBool.xaml
    /// </summary>
    public partial class EmsItemBool 
    {
        public EmsItemBool()
        {
            // BoolValues stays null until this call builds the ComboBox from the XAML.
            InitializeComponent();
        }
    }
}
