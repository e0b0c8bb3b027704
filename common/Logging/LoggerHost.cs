using log4net;

namespace Belvatia.MelriRio.Common.Logging
{
    /// <summary>
    /// Holds the log every part of the product writes to.
    /// </summary>
    public static class LoggerHost
    {
        private static readonly ILog log = LogManager.GetLogger("Belvatia.MelriRio");

        public static ILog Log
        {
            get { return log; }
        }
    }
}
