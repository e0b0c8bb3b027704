namespace Belvatia.MelriRio.Common.Presentation.Dialog.Messenger
{
    /// <summary>
    /// A dialog shown through a DialogMessenger; it hands its data back with Messenger.PassData.
    /// </summary>
    public interface IDialog
    {
        DialogMessenger Messenger { get; set; }

        void Show();
    }
}
