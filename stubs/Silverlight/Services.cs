// Stand-in for the Silverlight runtime's System.Windows.Input, .Threading and .Browser.
using System;
using System.Collections.Generic;

namespace System.Windows.Input
{
    public class MouseEventArgs(Point position) : EventArgs
    {
        /// <summary>
        /// The point in root coordinates; the panel and the adorner sit at the origin.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) => position;
    }

    public class MouseButtonEventArgs(Point position) : MouseEventArgs(position)
    {
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// Queues work; the host runs the queue after each event.
    /// </summary>
    public class Dispatcher
    {
        internal readonly Queue<Action> _queue = new Queue<Action>();

        public void BeginInvoke(Action a) => _queue.Enqueue(a);
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    /// <summary>
    /// There is no page script engine: a script is written to standard error.
    /// </summary>
    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
