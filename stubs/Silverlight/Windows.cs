// Stand-in for the Silverlight runtime's System.Windows namespace: plain CLR properties, no
// dependency properties, no drawing and no hit testing.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Point(double x, double y)
    {
        public double X { get; set; } = x;
        public double Y { get; set; } = y;
    }

    public struct Size(double width, double height)
    {
        public double Width { get; set; } = width;
        public double Height { get; set; } = height;
    }

    public struct Rect(double x, double y, double width, double height)
    {
        public double X { get; set; } = x;
        public double Y { get; set; } = y;
        public double Width { get; set; } = width;
        public double Height { get; set; } = height;
    }

    public struct Thickness(double left, double top, double right, double bottom)
    {
        public double Left { get; set; } = left;
        public double Top { get; set; } = top;
        public double Right { get; set; } = right;
        public double Bottom { get; set; } = bottom;
    }

    public class SizeChangedEventArgs(Size newSize) : EventArgs
    {
        public Size NewSize { get; } = newSize;
    }

    public class UIElement
    {
        // Canvas.Left and Canvas.Top, NaN while unset.
        internal double _canvasLeft = double.NaN, _canvasTop = double.NaN;

        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public Visibility Visibility { get; set; }
        public Geometry Clip { get; set; }
        public double Opacity { get; set; } = 1;
        public bool IsHitTestVisible { get; set; } = true;

        /// <summary>
        /// Pointer events are raised only on the element that the host targets, with no routing,
        /// unlike Silverlight, where MouseLeftButtonDown, MouseLeftButtonUp and MouseMove bubble up
        /// to the parents.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> MouseLeftButtonDown, MouseLeftButtonUp;
        public event EventHandler<MouseEventArgs> MouseMove, MouseEnter, MouseLeave;

        // The content or children, in order.
        internal virtual IEnumerable<UIElement> Parts => new UIElement[0];

        // Host side: raises the pointer event that a host command names.
        internal virtual void Raise(string command, Point point)
        {
            MouseButtonEventArgs e = new MouseButtonEventArgs(point);
            switch (command)
            {
                case "press": MouseLeftButtonDown?.Invoke(this, e); break;
                case "release": MouseLeftButtonUp?.Invoke(this, e); break;
                case "move": MouseMove?.Invoke(this, e); break;
                case "enter": MouseEnter?.Invoke(this, e); break;
                case "leave": MouseLeave?.Invoke(this, e); break;
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        private double _width = double.NaN, _height = double.NaN;
        private Size _actual;
        internal Dictionary<string, object> _names = new Dictionary<string, object>();

        public string Name { get; set; }
        public object Tag { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;

        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public double Width
        {
            get { return _width; }
            // Setting Width or Height lays out at once, so SizeChanged can be raised before the
            // setter returns, unlike Silverlight, where layout runs in a later pass and
            // SizeChanged follows it.
            set { _width = value; Arrange(_actual); }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; Arrange(_actual); }
        }

        public object FindName(string name)
        {
            return _names.GetValueOrDefault(name);
        }

        // The whole layout: the actual size is the own Width/Height where set, else the parent's
        // (the last that flowed down here, 0 at first); a change raises SizeChanged and flows down.
        private void Arrange(Size parent)
        {
            // Margin and the alignments play no part here, unlike Silverlight layout, where they
            // shape the arranged size.
            Size actual = new Size(double.IsNaN(_width) ? parent.Width : _width, double.IsNaN(_height) ? parent.Height : _height);
            if (!actual.Equals(_actual))
            {
                _actual = actual;
                SizeChanged?.Invoke(this, new SizeChangedEventArgs(actual));
                foreach (FrameworkElement part in Parts)
                {
                    part.Arrange(actual);
                }
            }
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs(Exception exception) : EventArgs
    {
        public Exception ExceptionObject { get; } = exception;
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        // Host side, for PluginHost.
        internal void RaiseStartup() => Startup?.Invoke(this, new StartupEventArgs());

        internal void RaiseExit() => Exit?.Invoke(this, EventArgs.Empty);

        internal bool RaiseUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }
}
