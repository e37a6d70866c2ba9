using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AdornerTest;
using TileMaster;
using Xunit;

// The plug-in host and Application.Current are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class AdornerTests
    {
        public AdornerTests()
        {
            PluginHost.Start(() => new App());
        }

        private static void Send(string command, string name, double x, double y)
        {
            PluginHost.Deliver(command, PluginHost.Find(name), new Point(x, y));
        }

        private static FrameworkElement Find(string name)
        {
            return PluginHost.Find(name);
        }

        private static T Part<T>(string name, int index)
        {
            return (T)(object)((TransformGroup)Find(name).RenderTransform).Children[index];
        }

        private static double Angle(string name)
        {
            return ((RotateTransform)Find(name).RenderTransform).Angle;
        }

        /// <summary>
        /// Clicks the picture and releases, as a user picks it up without moving it.
        /// </summary>
        private static void Pick(string picture)
        {
            Send("press", picture, 300, 300);
            Send("move", "thumbMove", 300, 300);
            Send("release", "thumbMove", 300, 300);
        }

        /// <summary>
        /// A pointer that moves onto the handle, presses, moves and releases.
        /// </summary>
        private static void Drag(string handle, double x, double y, double toX, double toY)
        {
            Send("enter", handle, x, y);
            Send("move", handle, x, y);
            Send("press", handle, x, y);
            Send("move", handle, toX, toY);
            Send("release", handle, toX, toY);
        }

        private static Point ScreenCorner(string picture, double right, double bottom)
        {
            FrameworkElement e = Find(picture);
            Point corner = new RotateTransform { Angle = Angle(picture) }.Transform(new Point((right - 0.5) * e.Width, (bottom - 0.5) * e.Height));
            return new Point(Canvas.GetLeft(e) + e.Width / 2 + corner.X, Canvas.GetTop(e) + e.Height / 2 + corner.Y);
        }

        [Fact]
        public void StartShowsTiltedPicturesAndTheAdornerLast()
        {
            Assert.IsType<MainPage>(Application.Current.RootVisual);
            Canvas panel = (Canvas)Find("panelDisplay");
            Random rnd = new Random(1);

            Assert.Equal(new[] { "picture1", "picture2", "picture3" }, panel.Children.Take(3).Select(c => ((FrameworkElement)c).Name));
            foreach (Image picture in panel.Children.Take(3))
            {
                Assert.Equal(rnd.Next(50) - 25, ((RotateTransform)picture.RenderTransform).Angle);
            }

            Adorner adorner = Assert.IsType<Adorner>(panel.Children.Last());
            Assert.Equal(4, panel.Children.Count);
            Assert.Equal(0, adorner.Width);
            Assert.Equal(0, adorner.Height);
        }

        [Fact]
        public void PressingAPictureBringsItForwardAndDragsItWithTheFrame()
        {
            Send("press", "picture1", 100, 100);
            Send("move", "thumbMove", 100, 100);
            Send("move", "thumbMove", 140, 130);
            Send("release", "thumbMove", 140, 130);
            Send("move", "thumbMove", 190, 190);

            Canvas panel = (Canvas)Find("panelDisplay");
            Image picture = (Image)Find("picture1");
            Adorner adorner = (Adorner)panel.Children.Last();
            Assert.Same(picture, panel.Children[panel.Children.Count - 2]);
            Assert.Equal(new[] { 80.0, 70.0 }, new[] { Canvas.GetLeft(picture), Canvas.GetTop(picture) });
            Assert.Equal(new[] { 80.0, 70.0 }, new[] { Part<TranslateTransform>("gridControl", 1).X, Part<TranslateTransform>("gridControl", 1).Y });
            Assert.Equal(Angle("picture1"), Part<RotateTransform>("gridControl", 0).Angle);
            Assert.Equal(new[] { 160.0, 120.0 }, new[] { adorner.Width, adorner.Height });
        }

        [Fact]
        public void ResizeHandlesFollowTheFrameEdgesAndStopAtZero()
        {
            ((IAdornedObject)Find("picture1").Tag).Angle = 0;
            Pick("picture1");
            FrameworkElement picture = Find("picture1");

            Drag("resize11", 200, 160, 230, 180);
            Assert.Equal(new[] { 40.0, 40.0, 190.0, 140.0 }, new[] { Canvas.GetLeft(picture), Canvas.GetTop(picture), picture.Width, picture.Height });
            Assert.Equal("Rect(6,6,190,140)", ((Grid)Find("gridControl")).Children[0].Clip.ToString());

            Drag("resize00", 40, 40, 50, 45);
            Assert.Equal(new[] { 50.0, 45.0, 180.0, 135.0 }, new[] { Canvas.GetLeft(picture), Canvas.GetTop(picture), picture.Width, picture.Height });

            Drag("resize00", 50, 45, 500, 500);
            Assert.Equal(new[] { 0.0, 0.0 }, new[] { picture.Width, picture.Height });

            // On a tilted picture the opposite corner stays where it is on screen.
            Pick("picture2");
            Point topLeft = ScreenCorner("picture2", 0, 0);
            Point bottomRight = ScreenCorner("picture2", 1, 1);
            Drag("resize11", bottomRight.X, bottomRight.Y, bottomRight.X + 25, bottomRight.Y + 15);
            Assert.Equal(topLeft.X, ScreenCorner("picture2", 0, 0).X, 6);
            Assert.Equal(topLeft.Y, ScreenCorner("picture2", 0, 0).Y, 6);
            Assert.NotEqual(160, Find("picture2").Width);
        }

        [Fact]
        public void RotateHandleTurnsFrameAndPictureAboutTheCentre()
        {
            // picture2 is 160 x 120 at 260, 60: its centre is 340, 120.
            Pick("picture2");
            Drag("rotate00", 250, 50, 340 + 60, 120 - 80);

            Assert.Equal(90, (Angle("picture2") % 360 + 360) % 360, 6);
            Assert.Equal(Angle("picture2"), Part<RotateTransform>("gridControl", 0).Angle);
            Assert.Equal(Angle("picture2"), Part<RotateTransform>("pathRotate", 0).Angle);
            Assert.Equal(new[] { 260.0, 60.0 }, new[] { Canvas.GetLeft(Find("picture2")), Canvas.GetTop(Find("picture2")) });
        }

        [Fact]
        public void PointerShapeTurnsWithHandleAndFrameAndHidesOnLeave()
        {
            Pick("picture2");
            double tilt = Angle("picture2");

            Send("enter", "resize10", 420, 60);
            Send("move", "resize10", 425, 62);
            Assert.Equal(Visibility.Visible, Find("pathSize").Visibility);
            Assert.Equal(135 + tilt, Part<RotateTransform>("pathSize", 0).Angle);
            Assert.Equal(new[] { 425.0, 62.0 }, new[] { Part<TranslateTransform>("pathSize", 1).X, Part<TranslateTransform>("pathSize", 1).Y });
            Send("leave", "resize10", 430, 60);
            Assert.Equal(Visibility.Collapsed, Find("pathSize").Visibility);

            Send("enter", "rotate11", 430, 190);
            Send("press", "rotate11", 430, 190);
            Send("leave", "rotate11", 440, 200);
            Assert.Equal(Visibility.Visible, Find("pathRotate").Visibility);
            Assert.Equal(180 + tilt, Part<RotateTransform>("pathRotate", 0).Angle);
        }

        [Fact]
        public void AnUnhandledErrorIsReportedToThePageAndTheApplicationGoesOn()
        {
            StringWriter page = new StringWriter();
            TextWriter standardError = Console.Error;
            Console.SetError(page);
            try
            {
                Find("picture3").MouseLeftButtonDown += (sender, e) => throw new InvalidOperationException("a \"quoted\"\r\nline");
                Send("press", "picture3", 200, 300);
                Send("move", "thumbMove", 200, 300);
                Send("move", "thumbMove", 210, 305);
            }
            finally
            {
                Console.SetError(standardError);
            }

            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application a 'quoted'\\nline", page.ToString());
            Assert.Equal(new[] { 130.0, 225.0 }, new[] { Canvas.GetLeft(Find("picture3")), Canvas.GetTop(Find("picture3")) });
        }
    }
}
