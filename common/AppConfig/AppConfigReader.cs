using System.Configuration;

namespace Belvatia.MelriRio.Common.AppConfig
{
    /// <summary>
    /// Reads values from the appSettings of the application's configuration file.
    /// </summary>
    public static class AppConfigReader
    {
        #region Keys

        /// <summary>
        /// How long a feedback message stays visible, in milliseconds.
        /// </summary>
        public const string ShowtimeMilliseconds = "ShowtimeMilliseconds";

        /// <summary>
        /// How many days before an account expires its user is warned at login.
        /// </summary>
        public const string ExpiresBeforeDays = "ExpiresBeforeDays";

        #endregion

        /// <summary>
        /// Reads an integer; the default stands when the key is absent or its value is not an integer.
        /// </summary>
        public static int ReadInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }
    }
}
