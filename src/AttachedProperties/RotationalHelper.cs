using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;

namespace Belvatia.MelriRio.Common.Presentation.AttachedProperties
{
    /// <summary>
    /// Singleton that rotates a control while the user drags an anchor element around it. An anchor
    /// gets its RotateTransform through LayoutRotateTransform and its target through
    /// ControlToRotate. The drag state is kept in instance fields, so only one rotation runs at a
    /// time.
    /// </summary>
    public sealed class RotationalHelper
    {
        private static readonly RotationalHelper instance = new RotationalHelper();

        /// <summary>
        /// Both maps are keyed by anchor. The first value registered for an anchor wins, and later
        /// values are ignored. The keys are held weakly, so a closed view's anchors, controls and
        /// transforms can be collected.
        /// </summary>
        private readonly ConditionalWeakTable<FrameworkElement, FrameworkElement> controlsToRotate = new ConditionalWeakTable<FrameworkElement, FrameworkElement>();
        private readonly ConditionalWeakTable<FrameworkElement, RotateTransform> rotateTransforms = new ConditionalWeakTable<FrameworkElement, RotateTransform>();

        private Point centerPoint;
        private FrameworkElement controlToRotate;
        private Cursor cursor;
        private double initialAngle;
        private Point initialPoint;
        private RotateTransform rotateTransform;
        private FrameworkElement rotationAnchor;
        private Window topWindow;

        /// <summary>
        /// Identifies the LayoutRotateTransformProperty attached dependency property.
        /// </summary>
        public static readonly DependencyProperty LayoutRotateTransformProperty
            = DependencyProperty.RegisterAttached(
                "LayoutRotateTransform",
                typeof (RotateTransform),
                typeof (RotationalHelper),
                new UIPropertyMetadata(OnLayoutRotateTransformChanged));

        /// <summary>
        /// Identifies the ControlToRotateProperty attached dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlToRotateProperty
            = DependencyProperty.RegisterAttached(
                "ControlToRotate",
                typeof (FrameworkElement),
                typeof (RotationalHelper),
                new UIPropertyMetadata(OnControlToRotateChanged));

        /// <summary>
        /// Provides access to singleton instance of the RotationalHelper.
        /// </summary>
        public static RotationalHelper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Sets the value of LayoutRotateTransformProperty attached dependency property to the specified element.
        /// </summary>
        /// <param name="element">The element to which the LayoutRotateTransformProperty attached property is written.</param>
        /// <param name="value">The needed value of LayoutRotateTransformProperty</param>
        public static void SetLayoutRotateTransform(FrameworkElement element, RotateTransform value)
        {
            element.SetValue(LayoutRotateTransformProperty, value);
        }
        /// <summary>
        /// Returns the value of LayoutRotateTransformProperty attached dependency property from the specified element.
        /// </summary>
        /// <param name="element">The element from which the LayoutRotateTransformProperty attached property is read.</param>
        /// <returns>The value of LayoutRotateTransformProperty attached dependency property</returns>
        public static RotateTransform GetLayoutRotateTransform(FrameworkElement element)
        {
            return (RotateTransform)element.GetValue(LayoutRotateTransformProperty);
        }

        /// <summary>
        /// Callback that is invoked when the LayoutRotateTransformProperty attached property is changed.
        /// </summary>
        /// <param name="d">Changed element</param>
        /// <param name="e">Event data for the event</param>
        private static void OnLayoutRotateTransformChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
        {
            // Clearing the property to null also lands here and throws, because null is not a
            // RotateTransform.
            if (d is FrameworkElement && e.NewValue is RotateTransform)
            {
                Instance.AddRotateTransform(d as FrameworkElement, e.NewValue as RotateTransform);
            }
            else
            {
                throw new ArgumentException("LayoutRotateTransformProperty accepts only FrameworkElement and RotateTransform as parameters");
            }
        }

        /// <summary>
        /// Returns the value of ControlToRotateProperty attached dependency property from the specified element.
        /// </summary>
        /// <param name="obj">The element from which the ControlToRotateProperty attached property is read.</param>
        /// <returns>The value of ControlToRotateProperty attached dependency property</returns>
        public static FrameworkElement GetControlToRotate(FrameworkElement obj)
        {
            return (FrameworkElement)obj.GetValue(ControlToRotateProperty);
        }

        /// <summary>
        /// Sets the value of ControlToRotateProperty attached dependency property to the specified element.
        /// </summary>
        /// <param name="obj">The element to which the ControlToRotateProperty attached property is written.</param>
        /// <param name="value">The needed value of ControlToRotateProperty</param>
        public static void SetControlToRotate(FrameworkElement obj, FrameworkElement value)
        {
            obj.SetValue(ControlToRotateProperty, value);
        }

        /// <summary>
        /// Callback that is invoked when the ControlToRotateProperty attached property is changed.
        /// </summary>
        /// <param name="d">Changed element</param>
        /// <param name="e">Event data for the event</param>
        private static void OnControlToRotateChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
        {
            // Clearing the property to null also throws here, because null is not a
            // FrameworkElement.
            if (d is FrameworkElement && e.NewValue is FrameworkElement)
            {
                Instance.AddControlToRotate(d as FrameworkElement, e.NewValue as FrameworkElement);
            }
            else
            {
                throw new ArgumentException("ControlToRotateProperty accepts only FrameworkElement and FrameworkElement as parameters");
            }
        }

        /// <summary>
        ///     Handler the  
        ///     <see cref="System.Windows.Input.Mouse.MouseDown"/>
        ///     attached event on the controls which are anchors.
        /// </summary>
        /// <param name="sender">The Handled visual element.</param>
        /// <param name="args">The event data for the attached event.</param>
        private void ElementMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            // Ends any drag still in progress, so window handlers are never subscribed twice.
            Clear();

            // An anchor without a ControlToRotate has no center to turn around, so it starts no
            // drag.
            if (sender is FrameworkElement && controlsToRotate.TryGetValue((FrameworkElement)sender, out controlToRotate))
            {
                rotationAnchor = sender as FrameworkElement;
                // The mouse handler is subscribed only in AddRotateTransform after the anchor is
                // added, so this lookup finds the anchor.
                rotateTransforms.TryGetValue(rotationAnchor, out rotateTransform);
                initialAngle = rotateTransform.Angle;

                // Prevents changing the size of the visual element during the rotating
                controlToRotate.Width = controlToRotate.ActualWidth;
                // The fixed Width and Height stay set after the drag ends; Clear does not undo
                // them.
                controlToRotate.Height = controlToRotate.ActualHeight;

                // The anchor's window, looked up again for each drag.
                GetTopWindow(rotationAnchor);

                // Saves the initial point
                initialPoint = args.GetPosition(null);

                // Center of the rotated control in window coordinates. All pointer angles are
                // measured around this point.
                centerPoint = controlToRotate.TranslatePoint(
                    new Point(controlToRotate.ActualWidth / 2, controlToRotate.ActualHeight / 2),
                    topWindow);

                // Subscribes to the Windows MouseMove and MouseLeftButtonUp events
                topWindow.MouseMove += TopWindowOnMouseMove;
                // Preview event, so the release is seen even when a child element handles it.
                topWindow.PreviewMouseLeftButtonUp += TopWindowMouseLeftButtonUp;
                // The window cursor is saved here for Clear to restore, and the anchor's cursor is
                // shown for the length of the drag.
                cursor = topWindow.Cursor;
                topWindow.Cursor = rotationAnchor.Cursor;
            }
        }

        /// <summary>
        ///     Handler the 
        ///     <see cref="System.Windows.Input.Mouse.MouseLeftButtonUp"/> of window
        /// </summary>
        /// <param name="sender">The Handled visual element.</param>
        /// <param name="args">The event data for the attached event.</param>
        private void TopWindowMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            Clear();
            // Marks the release as handled, so elements under the pointer do not also act on it.
            args.Handled = true;
        }

        /// <summary>
        ///     Handler the 
        ///     <see cref="System.Windows.Input.Mouse.MouseMove"/> of window
        /// </summary>
        /// <param name="sender">The Handled visual element.</param>
        /// <param name="args">The event data for the attached event.</param>
        private void TopWindowOnMouseMove(object sender, MouseEventArgs args)
        {
            // If the left mouse button is pressed
            if (args.LeftButton == MouseButtonState.Pressed && rotateTransform != null)
            {
                // Current mouse position
                Point currentPoint = args.GetPosition(null);
                // The new angle is the start angle plus the change in pointer direction around the
                // center, turned from radians into degrees (180/π). Moving from straight right of
                // the center to straight below gives π/2, which adds 90 degrees, a clockwise turn.
                double currentPointAngle = CalculateAngle(centerPoint, currentPoint);
                double initialPointAngle = CalculateAngle(centerPoint, initialPoint);
                double pointAngleChange = currentPointAngle - initialPointAngle;
                // Passing straight above the center makes the raw direction jump by 2π. That adds
                // 360 degrees, which leaves the visual rotation unchanged.
                double angle = pointAngleChange * 57.29577951308232;
                angle += initialAngle;

                // At the center itself the direction is NaN, so the last angle stays.
                if (!double.IsNaN(angle))
                {
                    rotateTransform.Angle = angle;
                }
            }
        }

        /// <summary>
        /// Calculates the angle between two points
        /// </summary>
        /// <param name="point1">1st point</param>
        /// <param name="point2">2nd point</param>
        /// <returns>Angle between points in radians</returns>
        private double CalculateAngle(Point point1, Point point2)
        {
            // Returns the direction from point1 to point2 in radians, clockwise because screen Y
            // grows downward: right is 0, below is π/2, left is π, above is -π/2. The range is
            // (-π/2, 3π/2].
            double dx = point1.X - point2.X;
            double dy = point1.Y - point2.Y;
            // When dx is zero the division gives ±infinity, which Atan maps to ±π/2 without
            // throwing; that is the opposite direction, so π is added as for dx > 0. At point1
            // itself (0/0) the result is NaN.
            double angle = Math.Atan(dy / dx);
            if (dx >= 0) 
                angle += Math.PI;
            return angle;
        }

        /// <summary>
        /// Adds a pair "anchor control, its rotate transform" into dictionary of rotate tranforms
        /// </summary>
        /// <param name="anchorControl">Control that used as rotating anchor</param>
        /// <param name="transform">Rotate transform that rotates controlToRotate</param>
        private void AddRotateTransform(FrameworkElement anchorControl, RotateTransform transform)
        {
            // Subscribes the mouse handler once per anchor. A second transform for the same anchor
            // is ignored.
            RotateTransform registered;
            if (rotateTransforms.TryGetValue(anchorControl, out registered) == false)
            {
                rotateTransforms.Add(anchorControl, transform);
                anchorControl.PreviewMouseLeftButtonDown += ElementMouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Adds "anchor control, control to rotate" into dictionary
        /// </summary>
        /// <param name="anchorControl">Control that used as rotating anchor</param>
        /// <param name="rotationControl">Control that is rotated by the anchor</param>
        private void AddControlToRotate(FrameworkElement anchorControl, FrameworkElement rotationControl)
        {
            FrameworkElement registered;
            if (controlsToRotate.TryGetValue(anchorControl, out registered) == false)
            {
                controlsToRotate.Add(anchorControl, rotationControl);
            }
        }

        /// <summary>
        /// Clears a variables
        /// </summary>
        private void Clear()
        {
            // rotateTransform is non-null only during a drag, so outside a drag Clear does
            // nothing. initialAngle is kept.
            if (rotateTransform != null)
            {
                topWindow.Cursor = cursor;
                rotationAnchor = null;
                controlToRotate = null;
                rotateTransform = null;

                // Unsubscribes from the topWindow MouseMove and MouseLeftButtonUp event
                topWindow.MouseMove -= TopWindowOnMouseMove;
                topWindow.PreviewMouseLeftButtonUp -= TopWindowMouseLeftButtonUp;
                topWindow = null;
            }
        }

        /// <summary>
        ///     Gets a reference to the topWindow that contains the visual object.
        /// </summary>
        /// <param name="element">The visual element</param>
        private void GetTopWindow(FrameworkElement element)
        {
            // Finds innermost Window that contains a visual element
            topWindow = Window.GetWindow(element);
        }
    }
}
