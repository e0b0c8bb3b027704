#region Usings Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.FindReplace.Adapter
{
    /// <summary>
    /// IEditor over a WPF RichTextBox. Start and length are character offsets into the document's
    /// plain text, not TextPointer symbol offsets.
    /// </summary>
    public class RichTextBoxAdapter : IEditor
    {
        readonly RichTextBox rtb;

        public RichTextBoxAdapter(RichTextBox editor)
        {
            rtb = editor;
        }

        public string Text
        {
            get
            {
                return new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd).Text;
            }
        }

        public int SelectionStart
        {
            get
            {
                return GetPos(rtb.Document.ContentStart, rtb.Selection.Start);
            }
        }

        public int SelectionLength
        {
            get
            {
                return rtb.Selection.Text.Length;
            }
        }

        public void BeginChange()
        {
            rtb.BeginChange();
        }

        public void EndChange()
        {
            rtb.EndChange();
        }

        TextRange oldsel;
        public void Select(int start, int length)
        {
            TextPointer documentStart = rtb.Document.ContentStart;
            rtb.Selection.Select(GetPoint(documentStart, start), GetPoint(documentStart, start + length));
            // The character rect is relative to the visible area, so it is added to the current offset.
            rtb.ScrollToVerticalOffset(rtb.VerticalOffset + rtb.Selection.Start.GetCharacterRect(LogicalDirection.Forward).Top);
            // The match is highlighted yellow. The next selection change clears the highlight and
            // unhooks its own handler.
            rtb.Selection.ApplyPropertyValue(TextElement.BackgroundProperty, Brushes.Yellow);
            oldsel = new TextRange(rtb.Selection.Start, rtb.Selection.End);
            rtb.SelectionChanged += RtbSelectionChanged;
        }

        void RtbSelectionChanged(object sender, RoutedEventArgs e)
        {
            oldsel.ApplyPropertyValue(TextElement.BackgroundProperty, null);
            rtb.SelectionChanged -= RtbSelectionChanged;
        }

        public void Replace(int start, int length, string replaceWith)
        {
            TextPointer documentStart = rtb.Document.ContentStart;
            var textRange = new TextRange(GetPoint(documentStart, start), GetPoint(documentStart, start + length));
            textRange.Text = replaceWith;
        }

        /// <summary>
        /// GetPositionAtOffset also counts element starts and ends, so it can land short of offset
        /// characters. Steps one symbol at a time until the text before it has offset characters or the
        /// document ends. Offset 5 past two opening tags covers only 3 characters, so it moves on.
        /// </summary>
        static TextPointer GetPoint(TextPointer start, int offset)
        {
            TextPointer curr = start.GetPositionAtOffset(offset);
            while ((new TextRange(start, curr).Text.Length) < offset)
            {
                if (curr.GetPositionAtOffset(1, LogicalDirection.Forward) == null)
                {
                    return curr;
                }
                curr = curr.GetPositionAtOffset(1, LogicalDirection.Forward);
            }
            return curr;
        }

        static int GetPos(TextPointer start, TextPointer position)
        {
            return (new TextRange(start, position).Text.Length);
        }
    }
}
