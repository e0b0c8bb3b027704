using System;
using System.Windows;
using System.Windows.Media;

namespace Belvatia.MelriRio.Common.Presentation.AttachedProperties
{
    /// <summary>
    /// Attached to a child element. On every layout pass of the child, the parent's Width and
    /// Height are set to the child's transformed bounding box.
    /// </summary>
    public sealed class FitParentToChildHelper
    {
        #region External -Instance
        public static FitParentToChildHelper Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion

        #region External -Static

        public static readonly DependencyProperty ParentControlProperty =
              DependencyProperty.RegisterAttached("ParentControl", typeof(FrameworkElement),
              typeof(FitParentToChildHelper),
              new PropertyMetadata(null, ParentControlChanged));

        /// <summary>
        /// Attaches property to a child element, so the size of the given parent control fits the size of this child.
        /// </summary>
        /// <param name="element">The child element which determines the size of its parent</param>
        /// <param name="value">FrameworkElement which size shall be updated.</param>
        public static void SetParentControl(UIElement element, FrameworkElement value)
        {
            element.SetValue(ParentControlProperty, value);

        }
        /// <summary>
        /// Returns which control is associated to parent element in order to update sizes properly
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static FrameworkElement GetParentControl(UIElement element)
        {
            return (FrameworkElement)element.GetValue(ParentControlProperty);
        }

        /// <summary>
        /// Any new value that is not a FrameworkElement, including null, lands in the throw branch.
        /// </summary>
        public static void ParentControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement && e.NewValue is FrameworkElement)
            {
                Instance.AddParentControl(e.NewValue as FrameworkElement, d as FrameworkElement);
            }
            else
            {
                throw new ArgumentException("ChildControlProperty accepts only FrameworkElement and FrameworkElement as parameters");
            }
        }

        #endregion

        #region Private - Static

        //This is instance field, we are not following design patter because 
        // we do not need a large code which just creates the instance
        private static readonly FitParentToChildHelper instance = new FitParentToChildHelper();
        #endregion

        public void AddParentControl(FrameworkElement parent, FrameworkElement child)
        {
            // LayoutUpdated follows any layout pass, so the parent tracks both size and transform
            // changes of the child.
            child.LayoutUpdated += (sender, args) =>
            {
                FitParentSizeToControl(child, parent);
            };
        }

        public void FitParentSizeToControl(FrameworkElement child, FrameworkElement parent)
        {
            if (parent != null && child != null)
            {
                if (parent == child)
                {
                    // The same element would otherwise keep resizing itself on each layout pass.
                    throw new Exception("ControlToRotateParent and ControlToRotateParent can not be the same control.");
                }

                // Null when the child has no transform, in which case its actual size is used
                // unchanged.
                var childTransform = VisualTreeHelper.GetTransform(child);
                var childWidth = child.ActualWidth;
                var childHeight = child.ActualHeight;

                if (childTransform != null)
                {
                    // TransformBounds returns the axis-aligned box around the transformed
                    // rectangle. For example, 100×50 rotated 90° gives 50×100, and rotated 45°
                    // gives about 106×106 ((100+50)·0.707).
                    var transformedChildsSize = childTransform.TransformBounds(new Rect(new Point(0, 0), new Point(childWidth, childHeight)));
                    childWidth = transformedChildsSize.Width;
                    childHeight = transformedChildsSize.Height;
                }

                parent.Width = childWidth;
                parent.Height = childHeight;
            }
        }
    }
}
