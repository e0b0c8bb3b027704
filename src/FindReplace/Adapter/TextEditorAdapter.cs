/*
 * Passes each IEditor call straight to the wrapped AvalonEdit TextEditor; Select also scrolls to
 * the line holding the match.
 */
namespace Belvatia.MelriRio.Common.Presentation.FindReplace.Adapter
{
    /// <summary>
    /// IEditor over a AvalonEdit TextEditor.
    /// </summary>
    public class TextEditorAdapter : IEditor
    {
        readonly ICSharpCode.AvalonEdit.TextEditor editor;

        public TextEditorAdapter(ICSharpCode.AvalonEdit.TextEditor editor)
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
            // TextEditor counts lines from 1.
            editor.ScrollToLine(editor.Text.Substring(0, start).Split('\n').Length);
        }

        public void Replace(int start, int length, string replaceWith)
        {
            editor.Select(start, length);
            editor.SelectedText = replaceWith;
        }
    }
}
