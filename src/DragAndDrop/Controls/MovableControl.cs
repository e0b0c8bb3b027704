using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belvatia.MelriRio.Common.Presentation.DragAndDrop.Controls
{
    /// <summary> 
    /// Allows the content to be dragged with mouse (right click). Sets a center point after move. Implements basic bound checking on the parent control.
    /// </summary> 
    public class MovableControl : UserControl
    {
        /// <summary>
        /// Dependency property to identify the center point that holds the X and Y values as a Point object.
        /// </summary>
        public static readonly DependencyProperty CenterPointProperty = DependencyProperty.Register("CenterPoint",
            typeof(Point), typeof(MovableControl), new PropertyMetadata(default(Point)));

        /// <summary>
        /// Dependency property to set if the control is being dragged.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging",
            typeof(bool), typeof(MovableControl), new PropertyMetadata(false));

        /// <summary>
        /// Dependency property to set if the control is allowed to be dragged arround.
        /// </summary>
        public static readonly DependencyProperty AllowMoveProperty = DependencyProperty.Register("AllowMove",
            typeof(bool), typeof(MovableControl), new PropertyMetadata(false));

        /// <summary>
        /// The main parent DOM element containing this control
        /// </summary>
        private FrameworkElement parent;

        /// <summary>
        /// The main parent window containing this control.
        /// </summary>
        private Window topWindow;

        /// <summary>
        /// Stores the initial position of the mouse.
        /// </summary>
        private Point initialPoint = new Point(0, 0);

        /// <summary> 
        /// Constructor with handling for when this control is loaded 
        /// </summary> 
        public MovableControl()
        {
            // Dragging uses the right mouse button. The position is stored as the top-left Margin
            // inside the nearest parent Panel.
            this.Loaded += this.ControlLoaded;
            this.PreviewMouseRightButtonDown += this.AnchorPreviewMouseRightButtonDown;
        }

        /// <summary>
        /// Gets or sets whether the control can be moved.
        /// </summary>
        public bool AllowMove
        {
            get
            {
                return (bool)GetValue(AllowMoveProperty);
            }

            set
            {
                SetValue(AllowMoveProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the control is being dragged.
        /// </summary>
        public bool IsDragging
        {
            get
            {
                return (bool)GetValue(IsDraggingProperty);
            }

            set
            {
                SetValue(IsDraggingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a center point after a move to save it to the object (X, Y).
        /// </summary>
        public Point CenterPoint
        {
            get
            {
                return (Point)GetValue(CenterPointProperty);
            }

            set
            {
                SetValue(CenterPointProperty, value);
            }
        }

        /// <summary>
        /// Destructor, used for safe de-registration of events (to avoid memory leaks).
        /// </summary>
        ~MovableControl()
        {
            this.PreviewMouseRightButtonDown -= this.AnchorPreviewMouseRightButtonDown;
        }

        /// <summary> 
        /// Calculates the parent container's properties. 
        /// </summary> 
        /// <param name="sender">Object sending the event</param> 
        /// <param name="args">Routed event arguments</param> 
        private void ControlLoaded(object sender, RoutedEventArgs args)
        {
            this.GetParents();
            // CenterPoint is set once on load, so it has a value before any drag.
            this.RecalculateCenterPoint();
        }

        /// <summary>
        /// Finds the parent panel control and it's topmost window
        /// </summary>
        private void GetParents()
        {
            // Lookups are cached. Each reference is only filled while it is still null.
            if (this.topWindow == null)
            {
                this.topWindow = Window.GetWindow(this);
            }

            if (this.parent == null)
            {
                // The nearest Panel ancestor provides both the coordinate space and the bounds for
                // dragging; without one, the root of the visual tree (the window) does.
                DependencyObject ancestor = this.FindParent<Panel>(this);
                if (ancestor is FrameworkElement)
                {
                    this.parent = ancestor as FrameworkElement;
                }
            }
        }

        /// <summary>
        /// Goes up the the DOM hierarchy and finds the parent control.
        /// </summary>
        /// <typeparam name="T">The type of the parent control to find</typeparam>
        /// <param name="reference">Current dependency object to check</param>
        /// <returns>Returns the parent dependency object that is the requested type, or the root when no parent is</returns>
        private DependencyObject FindParent<T>(DependencyObject reference)
        {
            do
            {
                reference = VisualTreeHelper.GetParent(reference);
            }
            while (!(reference is T) && VisualTreeHelper.GetParent(reference) != null);
            return reference;
        }

        /// <summary> 
        /// Executes when the mouse cursor is moved and the proper right mouse button is pressed. Also checks bounds. 
        /// </summary> 
        /// <param name="sender">Window sending the event</param>
        /// <param name="e">Mouse event parameters</param> 
        private void AnchorMouseMove(object sender, MouseEventArgs e)
        {
            // The handler is attached to the window, so a drag keeps following the cursor after it
            // leaves this control. Releasing the button or clearing AllowMove ends the drag on the
            // next move.
            if (e.RightButton == MouseButtonState.Pressed && this.AllowMove)
            {
                this.IsDragging = true;

                Point currentPosition = this.CheckBounds(e.GetPosition(this.parent));

                this.MoveControl(currentPosition);

                this.RecalculateCenterPoint();
            }
            else
            {
                // Called with null arguments. The release handler never reads them.
                this.AnchorPreviewMouseRightButtonUp(null, null);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Recalculates the set center point
        /// </summary>
        private void RecalculateCenterPoint()
        {
            // Uses Width and Height, not the actual sizes, so both must be set explicitly.
            // Example: Margin.Left 40, Width 100 and parent Margin.Left 10 give x = 100.
            var x = this.Margin.Left + (this.Width / 2) + this.parent.Margin.Left;
            var y = this.Margin.Top + (this.Height / 2) + this.parent.Margin.Top;

            this.CenterPoint = new Point(x, y);
        }

        /// <summary>
        /// Checks if the given coordinates of the mouse can be applied to the new position of this control respecting the parent container's bounds.
        /// </summary>
        /// <param name="currentPosition">The current coordinates of the mouse</param>
        /// <returns>Returns the corrected coordinates so that we can apply them.</returns>
        private Point CheckBounds(Point currentPosition)
        {
            double currentPositionX = currentPosition.X;
            double currentPositionY = currentPosition.Y;
            // The cursor is clamped so the whole control stays inside the parent. Example: a
            // parent 300 high, a control 50 high and a grab at y = 10 give Y between 10 and 270,
            // which is a top margin between 0 and 250.
            double maxY = this.parent.ActualHeight - (this.ActualHeight - this.initialPoint.Y);

            if (currentPosition.Y > maxY)
            {
                currentPositionY = maxY;
            }

            if (currentPosition.Y < this.initialPoint.Y)
            {
                currentPositionY = this.initialPoint.Y;
            }

            if (currentPosition.X < this.initialPoint.X)
            {
                currentPositionX = this.initialPoint.X;
            }

            var maxX = this.parent.ActualWidth - (this.ActualWidth - this.initialPoint.X);
            if (currentPosition.X > maxX)
            {
                currentPositionX = maxX;
            }

            return new Point(currentPositionX, currentPositionY);
        }

        /// <summary>
        /// Calculates how far the mouse moved compared to the point where we right-mouse clicked the control and applies that move to the control margins to offset it to follow the mouse cursor.
        /// </summary>
        /// <param name="currentPosition">Current mouse position</param>
        private void MoveControl(Point currentPosition)
        {
            // Subtracts the grab offset so the point that was clicked stays under the cursor.
            this.Margin = new Thickness(currentPosition.X - this.initialPoint.X, currentPosition.Y - this.initialPoint.Y, 0, 0);
        }

        /// <summary> 
        /// Happens on right mouse click on the picture and registers the event methods for move and mouse button release. 
        /// </summary> 
        /// <param name="sender">Piciture sending the event</param>
        /// <param name="e">Mouse event parameters</param> 
        private void AnchorPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only starts when no drag is in progress. The grab offset is taken relative to this
            // control, and IsDragging only becomes true on the first move.
            if (e.RightButton == MouseButtonState.Pressed && !this.IsDragging && this.AllowMove)
            {
                this.GetParents();
                this.initialPoint = e.GetPosition(this);
                this.topWindow.PreviewMouseRightButtonUp += this.AnchorPreviewMouseRightButtonUp;
                this.topWindow.MouseMove += this.AnchorMouseMove;
            }
        }

        /// <summary> 
        /// Happens on right mouse button release - de-registers all events from this control. 
        /// </summary> 
        /// <param name="sender">Object sending the event</param> 
        /// <param name="e">Mouse event parameters</param> 
        private void AnchorPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Removing a handler that is not attached does nothing, so repeated calls are
            // harmless.
            this.IsDragging = false;
            this.topWindow.PreviewMouseRightButtonUp -= this.AnchorPreviewMouseRightButtonUp;
            this.topWindow.MouseMove -= this.AnchorMouseMove;
        }
    }
}
