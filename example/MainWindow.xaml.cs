using System;
using System.ComponentModel;
using System.Windows;
using Belvatia.MelriRio.Common.Presentation.UserAccess;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View;

namespace Belvatia.MelriRio.Example
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            GuiAuthenticationConnector.Instance.PropertyChanged += OnSignInChanged;
        }

        /// <summary>
        /// The user pages load from the server with the signed-in session when they are created, so
        /// they are created anew at each sign-in, on this window's dispatcher.
        /// </summary>
        private void OnSignInChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LoggedUserData" && GuiAuthenticationConnector.Instance.IsUserLoggedIn)
            {
                Dispatcher.BeginInvoke(new Action(CreateUserPages));
            }
        }

        private void CreateUserPages()
        {
            MyPasswordTab.Content = new ChangeMyPassword();
            UserRightsTab.Content = new UserRights();
            CreateUserTab.Content = new CreateUser();
            ModifyUserTab.Content = new ModifyUser();
            PersonalDataTab.Content = new UserPersonalData();
            CreateGroupTab.Content = new CreateGroup();
            CreateRoleTab.Content = new CreateRole();
            ModifyRoleTab.Content = new ModifyRole();
            RegisterRightsTab.Content = new RegisterRight();
        }
    }
}
