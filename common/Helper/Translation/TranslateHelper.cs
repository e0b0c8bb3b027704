namespace Belvatia.MelriRio.Common.Helper.Translation
{
    /// <summary>
    /// Marks texts as translation keys.
    /// </summary>
    public static class TranslateHelper
    {
        /// <summary>
        /// Marks the text as a translation key and gives it back unchanged.
        /// </summary>
        public static string RegisterKey(this string key)
        {
            return key;
        }
    }
}
