// Stand-in for the Silverlight runtime's System.Windows namespace: plain CLR properties, no
// dependency properties, no drawing and no hit testing.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class SizeChangedEventArgs : EventArgs
    {
        internal SizeChangedEventArgs(Size newSize)
        {
            NewSize = newSize;
        }

        public Size NewSize { get; private set; }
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

        public event EventHandler<Input.MouseButtonEventArgs> MouseLeftButtonDown;
        public event EventHandler<Input.MouseButtonEventArgs> MouseLeftButtonUp;
        public event EventHandler<Input.MouseEventArgs> MouseMove;
        public event EventHandler<Input.MouseEventArgs> MouseEnter;
        public event EventHandler<Input.MouseEventArgs> MouseLeave;

        // Host side: raises the pointer event that a host command names.
        internal virtual void Raise(string command, Point point)
        {
            Input.MouseButtonEventArgs e = new Input.MouseButtonEventArgs(point);
            switch (command)
            {
                case "press":
                    MouseLeftButtonDown?.Invoke(this, e);
                    break;
                case "release":
                    MouseLeftButtonUp?.Invoke(this, e);
                    break;
                case "move":
                    MouseMove?.Invoke(this, e);
                    break;
                case "enter":
                    MouseEnter?.Invoke(this, e);
                    break;
                case "leave":
                    MouseLeave?.Invoke(this, e);
                    break;
            }
        }

        // The content or children, in order.
        internal virtual IEnumerable<UIElement> Parts
        {
            get
            {
                return new UIElement[0];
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
            get
            {
                return _width;
            }

            set
            {
                _width = value;
                Arrange(_actual);
            }
        }

        public double Height
        {
            get
            {
                return _height;
            }

            set
            {
                _height = value;
                Arrange(_actual);
            }
        }

        public object FindName(string name)
        {
            object found;
            return _names.TryGetValue(name, out found) ? found : null;
        }

        // The whole layout: the actual size is the own Width/Height where set, else the parent's
        // (the last one that flowed down here); a change raises SizeChanged and flows on down.
        private void Arrange(Size parent)
        {
            Size actual = new Size(Zero(double.IsNaN(_width) ? parent.Width : _width),
                                   Zero(double.IsNaN(_height) ? parent.Height : _height));
            if (actual.Width == _actual.Width && actual.Height == _actual.Height)
            {
                return;
            }

            _actual = actual;
            SizeChanged?.Invoke(this, new SizeChangedEventArgs(actual));
            foreach (UIElement part in Parts)
            {
                ((FrameworkElement)part).Arrange(actual);
            }
        }

        private static double Zero(double value)
        {
            return double.IsNaN(value) ? 0 : value;
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; private set; }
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

        internal void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void RaiseExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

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
