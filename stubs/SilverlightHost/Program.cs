// Stand-in for the Silverlight browser plug-in: starts AdornerTest.App and reads standard input,
// one command a line: press|release|move|enter|leave NAME X Y, or show. End of input raises Exit.
using System;
using System.Globalization;
using System.Windows;

namespace SilverlightHost
{
    public static class Program
    {
        private static readonly string[] PointerCommands = { "press", "release", "move", "enter", "leave" };

        public static void Main()
        {
            PluginHost.Start(() => new AdornerTest.App());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                double x = 0, y = 0;
                if (words.Length == 1 && words[0] == "show")
                {
                    Console.Write(PluginHost.Show());
                }
                else if (words.Length != 4 || Array.IndexOf(PointerCommands, words[0]) < 0
                    || !double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !double.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    Console.Error.WriteLine("unknown command: " + line);
                }
                else if (!(PluginHost.Find(words[1]) is FrameworkElement target))
                {
                    Console.Error.WriteLine("unknown name: " + words[1]);
                }
                else
                {
                    PluginHost.Deliver(words[0], target, new Point(x, y));
                }
            }

            // Exit is raised once, at end of input, where Silverlight raises it when the plug-in
            // unloads the application.
            PluginHost.End();
        }
    }
}
