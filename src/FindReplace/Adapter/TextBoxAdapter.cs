/*
 * Passes each IEditor call straight to the wrapped WPF TextBox, adding only a scroll in Select.
 */
namespace Belvatia.MelriRio.Common.Presentation.FindReplace.Adapter
{
    /// <summary>
    /// IEditor over a WPF TextBox.
    /// </summary>
    public class TextBoxAdapter : IEditor
    {
        readonly System.Windows.Controls.TextBox editor;

        public TextBoxAdapter(System.Windows.Controls.TextBox editor)
        {
            this.editor = editor;
        }

        public string Text
        {
            get { return editor.Text; }
        }

        public int SelectionStart
        {
            get { return editor.SelectionStart; }
        }

        public int SelectionLength
        {
            get { return editor.SelectionLength; }
        }

        public void BeginChange()
        {
            editor.BeginChange();
        }

        public void EndChange()
        {
            editor.EndChange();
        }

        public void Select(int start, int length)
        {
            editor.Select(start, length);
            // GetLineIndexFromCharacterIndex gives the line holding start, counted from 0 as
            // TextBox.ScrollToLine expects, so a match that is off screen is brought into view.
            editor.ScrollToLine(editor.GetLineIndexFromCharacterIndex(start));
        }

        public void Replace(int start, int length, string replaceWith)
        {
            // The range is selected first because SelectedText replaces whatever is selected, so
            // the user's earlier selection is lost.
            editor.Select(start, length);
            editor.SelectedText = replaceWith;
        }
    }
}
