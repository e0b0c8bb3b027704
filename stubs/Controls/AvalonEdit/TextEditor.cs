// Stand-in for AvalonEdit's TextEditor: a plain WPF text box, which gives the text, selection and
// change scope and the scrolling the find/replace adapter uses.
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        /// <summary>
        /// Scrolls to the line, counted from 1 as in AvalonEdit.
        /// </summary>
        public new void ScrollToLine(int line)
        {
            base.ScrollToLine(line - 1);
        }
    }
}
