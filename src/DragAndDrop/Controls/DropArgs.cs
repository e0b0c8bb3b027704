using System.Windows;

namespace Belvatia.MelriRio.Common.Presentation.DragAndDrop.Controls
{
    /// <summary>
    /// Parameter of the DropCommand: the dropped object and the event arguments of the drop
    /// </summary>
    public class DropArgs
    {
        public DropArgs(object draggedObject, DragEventArgs eventArgs)
        {
            this.DraggedObject = draggedObject;
            this.EventArgs = eventArgs;
        }

        public object DraggedObject { get; private set; }

        public DragEventArgs EventArgs { get; private set; }
    }
}
