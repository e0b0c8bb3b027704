/*
 * Hosts a login control that creates its own view model and forwards that view model's close
 * request to a static event.
 */
namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View {
    using System.Windows;
    using System.Windows.Controls;
    using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common;
    using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel;
    
    
    /// <summary>
    /// LoginUser
    /// </summary>
    public partial class LoginUser : UserControl {
        
        public LoginUser()
        {
            this.InitializeComponent();
            var viewModel = new LoginUserViewModel();
            // Routing through Close means the request reaches whoever subscribed to the static
            // event.
            viewModel.RequestClose += this.Close;
            DataContext = viewModel;
        }

        /// <summary>
        /// Static, so one subscriber hears close requests from every instance.
        /// </summary>
        public static event LoginCloseDelegate RequestClose;

        public virtual void Close()
        { 
            // Does nothing when no handler is attached.
            if (RequestClose != null) RequestClose();
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            this.TextBoxLogin.Focus();   
        }
    }
}
