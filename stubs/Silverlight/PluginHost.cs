// Host side of the Silverlight stand-in; not Silverlight API. What the browser plug-in does for an
// application: starts it, routes its unhandled exceptions, delivers pointer events to named
// elements, runs the dispatcher queue after each, and writes the visual tree as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.Windows
{
    public static class PluginHost
    {
        /// <summary>
        /// Creates the application, then raises Startup on Application.Current, which the base
        /// constructor set even when the derived constructor threw.
        /// </summary>
        public static void Start(Func<Application> create)
        {
            Run(() => create());
            Run(() => Application.Current.RaiseStartup());
        }

        public static void End()
        {
            Application.Current.RaiseExit();
        }

        /// <summary>
        /// The element of that name anywhere in the tree from RootVisual, or null.
        /// </summary>
        public static FrameworkElement Find(string name)
        {
            return Walk(Application.Current.RootVisual, 0).Select(entry => (FrameworkElement)entry.Item1).FirstOrDefault(e => e.Name == name);
        }

        /// <summary>
        /// Command is press, release, move, enter or leave; the point is in root coordinates.
        /// </summary>
        public static void Deliver(string command, UIElement target, Point point)
        {
            Run(() => target.Raise(command, point));
        }

        public static string Show()
        {
            StringBuilder text = new StringBuilder();
            foreach (Tuple<UIElement, int> entry in Walk(Application.Current.RootVisual, 0))
            {
                FrameworkElement e = (FrameworkElement)entry.Item1;
                text.Append(' ', entry.Item2 * 2).Append(e.GetType().Name);
                Append(text, " ", e.Name);
                Append(text, " Left=", double.IsNaN(e._canvasLeft) ? null : Number(e._canvasLeft));
                Append(text, " Top=", double.IsNaN(e._canvasTop) ? null : Number(e._canvasTop));
                Append(text, " Width=", double.IsNaN(e.Width) ? null : Number(e.Width));
                Append(text, " Height=", double.IsNaN(e.Height) ? null : Number(e.Height));
                Append(text, " Visibility=", e.Visibility == Visibility.Visible ? null : e.Visibility.ToString());
                Append(text, " Clip=", e.Clip);
                Append(text, " RenderTransform=", e.RenderTransform);
                text.AppendLine();
            }

            return text.ToString();
        }

        internal static string Number(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static void Append(StringBuilder text, string label, object value)
        {
            if (value != null)
            {
                text.Append(label).Append(value);
            }
        }

        private static IEnumerable<Tuple<UIElement, int>> Walk(UIElement element, int depth)
        {
            return new[] { Tuple.Create(element, depth) }.Concat(element.Parts.SelectMany(part => Walk(part, depth + 1)));
        }

        /// <summary>
        /// An exception goes to Application.Current.UnhandledException as the plug-in does: the
        /// application goes on where a handler marks it handled, else it stops (rethrown).
        /// </summary>
        private static void Run(Action action)
        {
            try
            {
                action();
                while (Deployment.Current.Dispatcher._queue.Count > 0)
                {
                    Deployment.Current.Dispatcher._queue.Dequeue()();
                }
            }
            catch (Exception exception)
            {
                if (Application.Current == null || !Application.Current.RaiseUnhandledException(exception))
                {
                    throw;
                }

                Run(() => { });
            }
        }
    }
}
