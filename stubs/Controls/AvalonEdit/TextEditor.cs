// Stand-in for AvalonEdit's TextEditor: a plain WPF text box, which gives the text, selection and
// change scope the find/replace adapter uses.
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
    }
}
