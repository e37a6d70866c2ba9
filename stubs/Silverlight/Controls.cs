// Stand-in for the Silverlight runtime's System.Windows.Controls and .Controls.Primitives.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
    }

    public class Control : FrameworkElement
    {
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }

        internal override IEnumerable<UIElement> Parts => Content == null ? new UIElement[0] : new[] { Content };
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();

        internal override IEnumerable<UIElement> Parts => Children;
    }

    public class Grid : Panel
    {
    }

    /// <summary>
    /// Left and Top are kept per element, 0 when unset.
    /// </summary>
    public class Canvas : Panel
    {
        public static double GetLeft(UIElement element) => double.IsNaN(element._canvasLeft) ? 0 : element._canvasLeft;

        public static void SetLeft(UIElement element, double length) => element._canvasLeft = length;

        public static double GetTop(UIElement element) => double.IsNaN(element._canvasTop) ? 0 : element._canvasTop;

        public static void SetTop(UIElement element, double length) => element._canvasTop = length;
    }

    /// <summary>
    /// The source is kept as the markup gives it; nothing is decoded or drawn.
    /// </summary>
    public class Image : FrameworkElement
    {
        public string Source { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class DragStartedEventArgs(double horizontalOffset, double verticalOffset) : EventArgs
    {
        public double HorizontalOffset { get; } = horizontalOffset;
        public double VerticalOffset { get; } = verticalOffset;
    }

    public class DragCompletedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A press starts a drag and is not passed to MouseLeftButtonDown; a release while dragging
    /// ends it and is not passed on; any other release reaches MouseLeftButtonUp.
    /// </summary>
    public class Thumb : Control
    {
        private bool _isDragging;

        public event EventHandler<DragStartedEventArgs> DragStarted;
        public event EventHandler<DragCompletedEventArgs> DragCompleted;

        internal override void Raise(string command, Point point)
        {
            if (command == "press")
            {
                _isDragging = true;
                DragStarted?.Invoke(this, new DragStartedEventArgs(point.X, point.Y));
            }
            else if (command == "release" && _isDragging)
            {
                _isDragging = false;
                DragCompleted?.Invoke(this, new DragCompletedEventArgs());
            }
            else
            {
                base.Raise(command, point);
            }
        }
    }
}
