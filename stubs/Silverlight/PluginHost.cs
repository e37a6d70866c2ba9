// Host side of the Silverlight stand-in; not Silverlight API. What the browser plug-in does for an
// application: starts it, routes its unhandled exceptions, delivers pointer events to named
// elements, runs the dispatcher queue after each, and writes the visual tree as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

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
            return Walk(Application.Current.RootVisual, 0).Select(entry => entry.Element).FirstOrDefault(e => e.Name == name);
        }

        /// <summary>
        /// Command is press, release, move, enter or leave; the point is in root coordinates.
        /// </summary>
        public static void Deliver(string command, UIElement target, Point point)
        {
            Run(() => target.Raise(command, point));
        }

        /// <summary>
        /// One element a line, indented by depth: type, name, then what is set.
        /// </summary>
        public static string Show()
        {
            return string.Concat(Walk(Application.Current.RootVisual, 0).Select(entry =>
            {
                FrameworkElement e = entry.Element;
                return new string(' ', entry.Depth * 2) + e.GetType().Name + (e.Name == null ? "" : " " + e.Name)
                    + Field("Left", e._canvasLeft) + Field("Top", e._canvasTop) + Field("Width", e.Width) + Field("Height", e.Height)
                    + (e.Visibility == Visibility.Visible ? "" : " Visibility=" + e.Visibility)
                    + (e.Clip == null ? "" : " Clip=" + e.Clip)
                    + (e.RenderTransform == null ? "" : " RenderTransform=" + e.RenderTransform) + Environment.NewLine;
            }));
        }

        internal static string Numbers(params double[] values)
        {
            return string.Join(",", values.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
        }

        private static string Field(string label, double value)
        {
            return double.IsNaN(value) ? "" : " " + label + "=" + Numbers(value);
        }

        private static IEnumerable<(FrameworkElement Element, int Depth)> Walk(UIElement element, int depth)
        {
            return element.Parts.SelectMany(part => Walk(part, depth + 1)).Prepend(((FrameworkElement)element, depth));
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
                if (!Application.Current.RaiseUnhandledException(exception))
                {
                    throw;
                }

                Run(() => { });
            }
        }
    }
}
