namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// The client of the authentication service.
    /// </summary>
    public class AuthenticationConnector
    {
        private LoggedUserData loggedUserData;

        /// <summary>
        /// The data of the user signed in through this connector, or null.
        /// </summary>
        public LoggedUserData GetLoggedUserData()
        {
            return loggedUserData;
        }
    }
}
