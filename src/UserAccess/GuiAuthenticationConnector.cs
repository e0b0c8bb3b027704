using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Presentation.ValueConverter;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess
{
    /// <summary>
    /// The GUI's side of sign-in: one connector to the authentication service for the whole program.
    /// </summary>
    public class GuiAuthenticationConnector : INotifyPropertyChanged
    {
        private static readonly GuiAuthenticationConnector instance = new GuiAuthenticationConnector();

        private AuthenticationConnector connector = new AuthenticationConnector();

        private LoggedUserData loggedUserData;

        public event PropertyChangedEventHandler PropertyChanged;

        public static GuiAuthenticationConnector Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The signed-in user, or null. Security bindings are evaluated again when it changes.
        /// </summary>
        public LoggedUserData LoggedUserData
        {
            get { return loggedUserData; }
            set
            {
                loggedUserData = value;
                OnPropertyChanged("LoggedUserData");
                OnPropertyChanged("IsUserLoggedIn");
            }
        }

        public string LoggedUserName
        {
            get { return loggedUserData == null ? null : loggedUserData.UserName; }
        }

        public bool IsUserLoggedIn
        {
            get { return loggedUserData != null; }
        }

        public AuthenticationConnector GetConnector()
        {
            return connector;
        }

        /// <summary>
        /// A new connector, for when the old one's channel has failed.
        /// </summary>
        public void RestartConnector()
        {
            connector = new AuthenticationConnector();
        }

        /// <summary>
        /// Signs in; the caller stores the result in LoggedUserData.
        /// </summary>
        public LoggedUserData Login(LoginInput input)
        {
            return connector.Login(input);
        }

        public void Logoff()
        {
            connector.Logoff();
            LoggedUserData = null;
        }

        /// <summary>
        /// Whether the signed-in user holds the right; false when no one is signed in.
        /// </summary>
        public bool HasRight(object right)
        {
            return loggedUserData != null && connector.HasRight(right.ToString());
        }

        /// <summary>
        /// A binding that gives whether the signed-in user holds the right (bool, or Visibility for
        /// a Visibility target), evaluated again at login and logoff.
        /// </summary>
        public static Binding CreateSecurityBinding(string right)
        {
            return new Binding("LoggedUserData") { Source = Instance, Converter = new SecurityConverter(), ConverterParameter = right };
        }

        public static void SetSecurityBinding(DependencyObject target, DependencyProperty property, string right)
        {
            BindingOperations.SetBinding(target, property, CreateSecurityBinding(right));
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
