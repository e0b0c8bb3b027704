namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.Common
{
    /// <summary>
    /// Handler of LoginUser.RequestClose, raised after a successful login.
    /// </summary>
    public delegate void LoginCloseDelegate();
}
