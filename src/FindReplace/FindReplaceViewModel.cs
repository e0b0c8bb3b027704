namespace Belvatia.MelriRio.Common.Presentation.FindReplace
{
    /// <summary>
    /// View model of the find and replace dialog.
    /// </summary>
    public class FindReplaceViewModel
    {
        /// <summary>
        /// Where to search; bound as an int through SearchScopeToInt.
        /// </summary>
        public enum SearchScope
        {
            CurrentDocument,
            AllDocuments
        }
    }
}
