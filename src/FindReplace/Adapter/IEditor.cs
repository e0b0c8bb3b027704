namespace Belvatia.MelriRio.Common.Presentation.FindReplace.Adapter
{
    /// <summary>
    /// An editor that find and replace work on. Start and length are character offsets into Text.
    /// </summary>
    public interface IEditor
    {
        string Text { get; }

        int SelectionStart { get; }

        int SelectionLength { get; }

        void BeginChange();

        void EndChange();

        void Select(int start, int length);

        void Replace(int start, int length, string replaceWith);
    }
}
