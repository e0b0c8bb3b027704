namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
    /// <summary>
    /// Interaction logic for CreateUser.xaml
    /// </summary>
    public partial class CreateUser
    {
        public CreateUser()
        {
            // DataContext stays null until this call creates the CreateUserViewModel.
            this.InitializeComponent();
        }
    }
}
