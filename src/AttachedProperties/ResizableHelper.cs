using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Belvatia.MelriRio.Common.Presentation.AttachedProperties
{

    /// <summary>
    /// A single shared instance maps each anchor to the element it resizes. Dragging an anchor with
    /// the left button resizes that element.
    /// </summary>
    public sealed class ResizableHelper
    {

        #region External -Instance

        public static ResizableHelper Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion

        #region Private -Instance


        /// <summary>
        /// Keys are anchors and values are the elements to resize. An anchor is registered only
        /// once, so later values for the same anchor are ignored. The keys are held weakly, so a
        /// closed view's anchors and elements can be collected.
        /// </summary>
        private readonly ConditionalWeakTable<FrameworkElement, FrameworkElement> controlsToResize = new ConditionalWeakTable<FrameworkElement, FrameworkElement>();
        private FrameworkElement anchor;
        private FrameworkElement controlToResize;


        private double initialHeight;
        private Point initialPosition;
        private double initialWidth;
        private double minimalHeight;
        private double minimalWidth;
        private Window topWindow;

        #endregion

        #region External -Static
        // Attaches resizable property to any element, element given as parameter to this property will be resized on anchor-element resize
        public static readonly DependencyProperty ControlToResizeProperty =
              DependencyProperty.RegisterAttached("ControlToResize", typeof(FrameworkElement),
              typeof(ResizableHelper),
              new UIPropertyMetadata(null, ControlToResizeChanged));

        public static FrameworkElement GetControlToResize(FrameworkElement obj)
        {
            return (FrameworkElement)obj.GetValue(ControlToResizeProperty);
        }

        public static void SetControlToResize(FrameworkElement obj, FrameworkElement value)
        {
            obj.SetValue(ControlToResizeProperty, value);
        }
        #endregion

        #region Private - Static

        //This is instance field, we are not following design patter because 
        // we do not need a large code which just creates the instance
        private static readonly ResizableHelper instance = new ResizableHelper();

        
        /// <summary>
        /// Any new value that is not a FrameworkElement, including null, lands in the throw branch.
        /// </summary>
        public static void ControlToResizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement && e.NewValue is FrameworkElement)
            {
                Instance.AddResizeableControl(d as FrameworkElement, e.NewValue as FrameworkElement);
            }
            else
            {
                throw new ArgumentException("ResizableHelper accepts only FrameworkElement as parameter");
            }
        }

        #region -Instance

        private void ElementMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            // Handlers left from an unfinished drag are detached before new ones are attached.
            Clear();
            if (sender is FrameworkElement)
            {
                anchor = sender as FrameworkElement;
                controlsToResize.TryGetValue(anchor, out controlToResize); // what should be resized


                initialWidth = controlToResize.ActualWidth;
                initialHeight = controlToResize.ActualHeight;

                // The target must stay larger than twice the anchor. For example, a 10×8 anchor
                // keeps the target above 20×16.
                minimalWidth = anchor.ActualWidth * 2;
                minimalHeight = anchor.ActualHeight * 2;

                // The window of the element being resized, looked up again for each drag.
                GetTopWindow(controlToResize);

                // Relative to the window root, the same reference used in the move handler, so
                // both positions are in one coordinate space.
                initialPosition = args.GetPosition(null);

                // Handlers sit on the window so the drag goes on when the pointer leaves the
                // anchor.
                topWindow.MouseMove += TopWindowOnMouseMove;
                topWindow.PreviewMouseLeftButtonUp += TopWindowMouseLeftButtonUp;
            }
        }

        private void TopWindowMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            Clear();
            args.Handled = true; // do not let anyone else to process this event
        }

        private void TopWindowOnMouseMove(object sender, MouseEventArgs args)
        {
            if (args.LeftButton == MouseButtonState.Pressed)
            {
                if (controlToResize != null)
                {
                    var currentPosition = args.GetPosition(null);
                    var deltaX = currentPosition.X - initialPosition.X;
                    var deltaY = currentPosition.Y - initialPosition.Y;

                    // For example, an initial width of 200 and a pointer moved 30 to the right
                    // give 230.
                    var newControlWidth = initialWidth + deltaX;
                    var newControlHeight = initialHeight + deltaY;

                    // A value at or below the minimum is ignored, so that dimension keeps the last
                    // accepted size.
                    if (newControlWidth > minimalWidth)
                    {
                        controlToResize.Width = newControlWidth;
                    }

                    if (newControlHeight > minimalHeight)
                    {
                        controlToResize.Height = newControlHeight;
                    }
                }
            }
        }



        private void AddResizeableControl(FrameworkElement anchor, FrameworkElement elementToResize)
        {
            FrameworkElement registered;
            if (!controlsToResize.TryGetValue(anchor, out registered))
            {
                controlsToResize.Add(anchor, elementToResize);
                anchor.PreviewMouseLeftButtonDown += ElementMouseLeftButtonDown;
            }
        }

        /// <summary>
        ///  After resizing is finished, clear all fields
        /// </summary>
        private void Clear()
        {
            // A non-null controlToResize marks that the window handlers are attached.
            if (controlToResize != null)
            {
                anchor = null;
                controlToResize = null;
                topWindow.MouseMove -= TopWindowOnMouseMove;
                topWindow.PreviewMouseLeftButtonUp -= TopWindowMouseLeftButtonUp;
                topWindow = null;
            }
        }

        private void GetTopWindow(FrameworkElement element)
        {
            topWindow = Window.GetWindow(element);
        }
        #endregion
        #endregion
    }
}
