using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belvatia.MelriRio.Common.Presentation.DragAndDrop.Controls
{

    /// <summary> 
    /// Drop able grid 
    /// </summary> 
    public class DropableGrid : Grid
    {
        /// <summary>
        /// The internal drop grante status
        /// </summary>
        private bool canDrop = false;

        /// <summary> 
        /// Constructor with event registrations
        /// </summary> 
        public DropableGrid()
        {
            this.DragEnter += this.OnDragEnter;
            this.Drop += this.OnDrop;
            this.DragOver += this.OnDragOver;

            this.AllowDrop = true;
            // A transparent background makes the empty areas of the grid hit-testable, so drag
            // events fire there. A null background would let them pass through.
            this.Background = Brushes.Transparent;
        }

        /// <summary>
        /// Dependency property used for specifying a drop command.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty = DependencyProperty.Register(
            "DropCommand",
            typeof(ICommand),
            typeof(DropableGrid),
            new PropertyMetadata(null));

        /// <summary>
        /// Dependency property used for specifying a allow drop command.
        /// </summary>
        public static readonly DependencyProperty AllowDropCommandProperty = DependencyProperty.Register(
            "AllowDropCommand",
            typeof(Func<object, bool>),
            typeof(DropableGrid),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the drop command
        /// </summary>
        public ICommand DropCommand
        {           
            get
            {
                return (ICommand)this.GetValue(DropCommandProperty);
            }

            set
            {
                this.SetValue(DropCommandProperty, value);
            }           
        }

        /// <summary>
        /// Gets or sets the allow drop command.
        /// </summary>
        public Func<object, bool> AllowDropCommand
        {
            get
            {
                return (Func<object, bool>)this.GetValue(AllowDropCommandProperty);
            }

            set
            {
                this.SetValue(AllowDropCommandProperty, value);
            }
        }

        /// <summary>
        /// Destructor with event de-registrations
        /// </summary>
        ~DropableGrid()
        {
            this.DragEnter -= this.OnDragEnter;
            this.Drop -= this.OnDrop;
            this.DragOver -= this.OnDragOver;
        }

        /// <summary> 
        /// Drop event handler, executes when something is dropped on this object 
        /// </summary>
        /// <param name="sender">Panel sending the event</param> 
        /// <param name="e">Drag event parameters</param>        
        private void OnDrop(object sender, DragEventArgs e)
        {
            // Only data in the DraggableControl.DragText format is handed on. DropCommand gets the
            // dragged object together with the raw event arguments.
            if (e.Data.GetDataPresent(DraggableControl.DragText))
            {
                object draggedObject = e.Data.GetData(DraggableControl.DragText);
                if (this.DropCommand != null)
                {
                    this.DropCommand.Execute(new DropArgs(draggedObject, e));
                }
            }

            // The event is marked handled even when no command ran, so it does not bubble to outer
            // drop targets.
            e.Handled = true;
        }

        /// <summary> 
        /// Handles the drag over behavior 
        /// </summary>
        /// <param name="sender">Panel sending the event</param> 
        /// <param name="e">Drag event parameters</param>        
        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (!this.canDrop)
            {
                // Only ever suppresses the effect. When canDrop is true, the effect chosen by the
                // drag source stays.
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Handles the on drag enter event. Check for allow drop command and invokes it, or allows the drop immediately if no command is present.
        /// </summary>
        /// <param name="sender">Panel sending the event</param> 
        /// <param name="e">Drag event parameters</param>        
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // A supplied AllowDropCommand decides on its own and may receive null when the format
            // is absent. The result lasts until the next DragEnter.
            if (this.AllowDropCommand != null)
            {
                object draggedObject = e.Data.GetData(DraggableControl.DragText);
                this.canDrop = this.AllowDropCommand.Invoke(draggedObject);
            }
            else if (e.Data.GetDataPresent(DraggableControl.DragText))
            {
                this.canDrop = true;
            }
            else
            {
                this.canDrop = false;
            }

            e.Handled = true;
        }
    }

}
