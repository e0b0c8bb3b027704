/*
 * Base control that turns a left-button press followed by a drag-sized mouse move into a copy drag
 * of its Element. The press handler records the start point and sets isDragging only while
 * AllowDrag is true. The move handler reads both, and once either axis passes the system minimum
 * distance it runs DragCommand with Element and then starts the drag. AllowDragChanged keeps the
 * cursor in step with AllowDrag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belvatia.MelriRio.Common.Presentation.DragAndDrop.Controls
{
    public class DraggableControl : UserControl
    {
        /// <summary>
        /// Data format key under which Element travels; a drop target has to query this same string
        /// to get it back.
        /// </summary>
        public static string DragText = "DraggableControlDragText";

        public static readonly DependencyProperty DragCommandProperty =
            DependencyProperty.Register("DragCommand", typeof(ICommand), typeof(DraggableControl),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty ElementProperty =
            DependencyProperty.Register("Element", typeof(object), typeof (DraggableControl),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty AllowDragProperty =
            DependencyProperty.Register("AllowDrag", typeof (bool), typeof (DraggableControl),
                new PropertyMetadata(false, AllowDragChanged));

        /// <summary>
        /// Set by a press while AllowDrag is true, and cleared when a move sees the button up or a
        /// drag ends.
        /// </summary>
        private bool isDragging;

        public static void AllowDragChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is DraggableControl)
            {
                var control = sender as DraggableControl;
                if (args.NewValue is bool)
                {
                    var newAllowDrag = (bool)args.NewValue;
                    if (newAllowDrag)
                    {
                        control.Cursor = Cursors.Hand;
                    }
                    else
                    {
                        control.Cursor = Cursors.Arrow;
                    }
                }

            }
        }

        /// <summary>
        /// Press position relative to the same root as the move position, since both points use
        /// GetPosition(null).
        /// </summary>
        private Point startPoint;

        public bool AllowDrag
        {
            get
            {
                return (bool) GetValue(AllowDragProperty);
            }
            set
            {
                SetValue(AllowDragProperty, value);
            }
        }


        public DraggableControl()
        {
            this.PreviewMouseMove += ControlPreviewMouseMove;
            this.PreviewMouseLeftButtonDown += ControlPreviewMouseLeftButtonDown;
        }

        public ICommand DragCommand
        {
            get { return (ICommand) GetValue(DragCommandProperty); }
            set { SetValue(DragCommandProperty, value); }
        }

        public object Element
        {
            get { return GetValue(ElementProperty); }
            set { SetValue(ElementProperty, value); }
        }

        private void ControlPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging == true && this.AllowDrag == true)
            {
                Point currentPoint = e.GetPosition(null);

                // For example, a press at (100, 50) and a move to (103, 58) give diff (-3, -8);
                // with minimums of 4, the vertical 8 starts the drag, while the horizontal 3 alone
                // would not.
                Vector diff = this.startPoint - currentPoint;

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        if (this.DragCommand != null)
                        {
                            // The command sees the element before DoDragDrop, which blocks until
                            // the drop or cancel.
                            this.DragCommand.Execute(this.Element);
                        }
                        DataObject data = new DataObject(DragText, this.Element);
                        DragDrop.DoDragDrop(e.OriginalSource as DependencyObject, data, DragDropEffects.Copy);
                        // The drop released the button, so the next drag needs a new press.
                        isDragging = false;
                        // Marks the move handled so elements further along the route don't act on
                        // it.
                        e.Handled = true;
                    }
                }
                else
                {
                    // The button was released since the press, so that press no longer starts a
                    // drag.
                    isDragging = false;
                }
            }
        }

        private void ControlPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.AllowDrag == true)
            {
                startPoint = e.GetPosition(null);
                isDragging = true;
            }
        }

        ~DraggableControl()
        {
            this.PreviewMouseMove -= ControlPreviewMouseMove;
            this.PreviewMouseLeftButtonDown -= ControlPreviewMouseLeftButtonDown;
        }
    }
}
