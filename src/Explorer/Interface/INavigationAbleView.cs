namespace Belvatia.MelriRio.Common.Presentation.Explorer.Interface
{
    /// <summary>
    /// A view shown in the navigation panel of the explorer.
    /// </summary>
    public interface INavigationAbleView
    {
        /// <summary>
        /// Gets or sets the content shown in the main area
        /// </summary>
        object MainContent { get; set; }
    }
}
