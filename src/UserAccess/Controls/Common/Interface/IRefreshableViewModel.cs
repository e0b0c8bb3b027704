namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common.Interface
{
    /// <summary>
    /// A view model that reloads its data from the server on request.
    /// </summary>
    public interface IRefreshableViewModel
    {
        void Refresh();
    }
}
