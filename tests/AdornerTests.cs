/*
 * Drives the AdornerTest application through the plug-in host and checks the visual tree
 * afterwards. It covers the tilt and order of the pictures at startup, dragging a picture with its
 * frame, corner resizing with clamping, turning about the centre, the pointer shapes, and going on
 * after an unhandled error. Helpers find elements by name, send host commands and read positions
 * back rounded, so results of rotation maths compare exactly.
 */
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
    /// <summary>
    /// Each test starts the application through the plug-in host and works it as a pointer would.
    /// </summary>
    public class AdornerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a newly created
        /// App, and the base constructor makes it Application.Current.
        /// </summary>
        public AdornerTests()
        {
            PluginHost.Start(() => new App());
        }

        private static FrameworkElement Find(string name) => PluginHost.Find(name);

        private static void Send(string command, string name, double x, double y) => PluginHost.Deliver(command, Find(name), new Point(x, y));

        private static Transform Part(string name, int index) => ((TransformGroup)Find(name).RenderTransform).Children[index];

        private static double Angle(string name) => ((RotateTransform)Find(name).RenderTransform).Angle;

        // Left, Top, Width, Height.
        private static string Box(string name)
        {
            FrameworkElement e = Find(name);
            // Rounding to six places hides floating error from the rotation maths; an unset Width
            // or Height would read NaN.
            return string.Join(" ", new[] { Canvas.GetLeft(e), Canvas.GetTop(e), e.Width, e.Height }.Select(v => Math.Round(v, 6)));
        }

        /// <summary>
        /// A press on the picture selects it, then a move and release on the frame's thumb at the
        /// same point make a zero-length drag, so the picture is picked without moving.
        /// </summary>
        private static void Pick(string picture)
        {
            Send("press", picture, 300, 300);
            Send("move", "thumbMove", 300, 300);
            Send("release", "thumbMove", 300, 300);
        }

        private static void Drag(string handle, double x, double y, double toX, double toY)
        {
            Send("enter", handle, x, y);
            Send("move", handle, x, y);
            Send("press", handle, x, y);
            Send("move", handle, toX, toY);
            Send("release", handle, toX, toY);
        }

        // Silverlight turns clockwise on screen, y down, about the picture's centre.
        private static Point ScreenCorner(string picture, double right, double bottom)
        {
            FrameworkElement e = Find(picture);
            // right and bottom are 0 or 1 to pick the corner; picture2 unrotated at 260,60, 160 x
            // 120, gives corner 1,1 at 260+80+80, 60+60+60 = 420,180.
            double x = (right - 0.5) * e.Width, y = (bottom - 0.5) * e.Height, radians = Angle(picture) * Math.PI / 180;
            return new Point(Math.Round(Canvas.GetLeft(e) + e.Width / 2 + x * Math.Cos(radians) - y * Math.Sin(radians), 6),
                             Math.Round(Canvas.GetTop(e) + e.Height / 2 + x * Math.Sin(radians) + y * Math.Cos(radians), 6));
        }

        [Fact]
        public void StartShowsTiltedPicturesAndTheAdornerLast()
        {
            Assert.IsType<MainPage>(Application.Current.RootVisual);
            Canvas panel = (Canvas)Find("panelDisplay");
            Random rnd = new Random(1);
            Assert.Equal(new[] { "picture1", "picture2", "picture3", null }, panel.Children.Select(c => ((FrameworkElement)c).Name));
            // With the same seed, the test expects each of the three pictures to be tilted by
            // Next(50) - 25, so between -25 and 24 degrees, in child order.
            Assert.All(panel.Children.Take(3), c => Assert.Equal(rnd.Next(50) - 25, ((RotateTransform)c.RenderTransform).Angle));
            Adorner adorner = Assert.IsType<Adorner>(panel.Children[3]);
            Assert.Equal(new[] { 0.0, 0.0 }, new[] { adorner.Width, adorner.Height });
        }

        [Fact]
        public void PressingAPictureBringsItForwardAndDragsItWithTheFrame()
        {
            Send("press", "picture1", 100, 100);
            Send("move", "thumbMove", 100, 100);
            Send("move", "thumbMove", 140, 130);
            Send("release", "thumbMove", 140, 130);
            // A move after the release must shift nothing: 40,40 plus the dragged 40,30 gives
            // 80,70.
            Send("move", "thumbMove", 190, 190);

            Canvas panel = (Canvas)Find("panelDisplay");
            Assert.Same(Find("picture1"), panel.Children[2]);
            Assert.Equal("80 70 160 120", Box("picture1"));
            Assert.Equal("Group(Rotate(" + Angle("picture1") + "),Translate(80,70))", Find("gridControl").RenderTransform.ToString());
            Assert.Equal(new[] { 160.0, 120.0 }, new[] { ((Adorner)panel.Children[3]).Width, ((Adorner)panel.Children[3]).Height });
        }

        [Fact]
        public void ResizeHandlesFollowTheFrameEdgesAndStopAtZero()
        {
            ((IAdornedObject)Find("picture1").Tag).Angle = 0;
            Pick("picture1");
            Drag("resize11", 200, 160, 230, 180);
            // Dragging the bottom-right handle by 30,20 grows 160 x 120 to 190 x 140 and keeps the
            // top-left at 40,40.
            Assert.Equal("40 40 190 140", Box("picture1"));
            Assert.Equal("Rect(6,6,190,140)", ((Grid)Find("gridControl")).Children[0].Clip.ToString());
            Drag("resize00", 40, 40, 50, 45);
            Assert.Equal("50 45 180 135", Box("picture1"));
            // A pull of 450,455 would make the size negative; it stops at zero with the
            // bottom-right edge fixed, so left is 50+180 = 230 and top 45+135 = 180.
            Drag("resize00", 50, 45, 500, 500);
            Assert.Equal("230 180 0 0", Box("picture1"));

            // On a tilted picture the opposite corner stays where it is on screen.
            Pick("picture2");
            Point topLeft = ScreenCorner("picture2", 0, 0), bottomRight = ScreenCorner("picture2", 1, 1);
            Drag("resize11", bottomRight.X, bottomRight.Y, bottomRight.X + 25, bottomRight.Y + 15);
            Assert.Equal(topLeft, ScreenCorner("picture2", 0, 0));
            Assert.NotEqual(bottomRight, ScreenCorner("picture2", 1, 1));
        }

        [Fact]
        public void RotateHandleTurnsFrameAndPictureAboutTheCentre()
        {
            // picture2 is 160 x 120 at 260, 60: its centre is 340, 120.
            Pick("picture2");
            // Seen from the centre 340,120, the end point lies at 60,-80, which is perpendicular
            // to the top-left corner's offset -80,-60, so 90 is expected whatever tilt picture2
            // started with.
            Drag("rotate00", 250, 50, 340 + 60, 120 - 80);
            Assert.Equal(90, Math.Round((Angle("picture2") % 360 + 360) % 360, 6));
            Assert.Equal(Angle("picture2"), ((RotateTransform)Part("gridControl", 0)).Angle);
            Assert.Equal(Angle("picture2"), ((RotateTransform)Part("pathRotate", 0)).Angle);
            Assert.Equal("260 60 160 120", Box("picture2"));
        }

        [Fact]
        public void PointerShapeTurnsWithHandleAndFrameAndHidesOnLeave()
        {
            Pick("picture2");
            Send("enter", "resize10", 420, 60);
            Send("move", "resize10", 425, 62);
            Assert.Equal(Visibility.Visible, Find("pathSize").Visibility);
            // The sizing arrow turns by 135 plus the picture's tilt and sits at the pointer,
            // 425,62.
            Assert.Equal("Group(Rotate(" + (135 + Angle("picture2")) + "),Translate(425,62))", Find("pathSize").RenderTransform.ToString());
            Send("leave", "resize10", 430, 60);
            Assert.Equal(Visibility.Collapsed, Find("pathSize").Visibility);

            Send("enter", "rotate11", 430, 190);
            Send("press", "rotate11", 430, 190);
            // While the rotate handle is held down, leaving it keeps the rotate shape shown.
            Send("leave", "rotate11", 440, 200);
            Assert.Equal(Visibility.Visible, Find("pathRotate").Visibility);
            Assert.Equal(180 + Angle("picture2"), ((RotateTransform)Part("pathRotate", 0)).Angle);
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

            // The report reaches the page as script written to standard error, with the quotes
            // turned to apostrophes and the line break to \n, and the later drag of 10,5 still
            // moved picture3.
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application a 'quoted'\\nline", page.ToString());
            Assert.Equal("130 225 200 150", Box("picture3"));
        }
    }
}
