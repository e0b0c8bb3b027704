using System.Windows.Forms;

namespace Belvatia.MelriRio.Common.Presentation.FindReplace.Adapter
{
    /// <summary>
    /// IEditor over a Windows Forms text box. A Windows Forms text box has no change scope, so
    /// BeginChange and EndChange do nothing.
    /// </summary>
    public class WfTextBoxAdapter : IEditor
    {
        readonly TextBoxBase editor;

        public WfTextBoxAdapter(TextBoxBase editor)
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
        }

        public void EndChange()
        {
        }

        public void Select(int start, int length)
        {
            editor.Select(start, length);
            editor.ScrollToCaret();
        }

        public void Replace(int start, int length, string replaceWith)
        {
            editor.Select(start, length);
            editor.SelectedText = replaceWith;
        }
    }
}
