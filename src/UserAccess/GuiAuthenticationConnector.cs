using Belvatia.MelriRio.Common.Contract.Authentication;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess
{
    /// <summary>
    /// The GUI's side of sign-in: one connector to the authentication service for the whole program.
    /// </summary>
    public class GuiAuthenticationConnector
    {
        private static readonly GuiAuthenticationConnector instance = new GuiAuthenticationConnector();

        private AuthenticationConnector connector = new AuthenticationConnector();

        public static GuiAuthenticationConnector Instance
        {
            get { return instance; }
        }

        public AuthenticationConnector GetConnector()
        {
            return connector;
        }
    }
}
