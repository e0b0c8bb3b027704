namespace Belvatia.MelriRio.Common.RegularExpressions
{
    /// <summary>
    /// Patterns the product validates input with.
    /// </summary>
    public static class RegularExpressions
    {
        /// <summary>
        /// A password hash: 32 lower-case hex digits (MD5), or the empty text of a cleared box.
        /// </summary>
        public const string HashedPasswordRegex = @"^([0-9a-f]{32})?$";

        public const string EmailRegex = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        public const string WebsiteRegex = @"^((https?|ftp)://)?([\w-]+\.)+[\w-]+(:\d+)?(/\S*)?$";
    }
}
