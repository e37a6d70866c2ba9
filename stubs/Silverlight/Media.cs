// Stand-in for the Silverlight runtime's System.Windows.Media and System.Windows.Shapes. Angles are
// degrees, clockwise, with y pointing down. ToString gives the text that the host's show prints.
using System;
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    public abstract class GeneralTransform
    {
        // Only a rotation, the one transform that the program turns points with, computes it.
        public virtual Point Transform(Point point) => throw new NotSupportedException();
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public class TransformCollection : Collection<Transform>
    {
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }

        public GeneralTransform Inverse => new RotateTransform { Angle = -Angle };

        public override Point Transform(Point point)
        {
            double radians = Angle * Math.PI / 180, cos = Math.Cos(radians), sin = Math.Sin(radians);
            return new Point(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos);
        }

        public override string ToString() => "Rotate(" + PluginHost.Numbers(Angle) + ")";
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }

        public override string ToString() => "Translate(" + PluginHost.Numbers(X, Y) + ")";
    }

    public class TransformGroup : Transform
    {
        public TransformCollection Children { get; } = new TransformCollection();

        public override string ToString() => "Group(" + string.Join(",", Children) + ")";
    }

    public class Geometry
    {
    }

    public class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }

        public override string ToString() => "Rect(" + PluginHost.Numbers(Rect.X, Rect.Y, Rect.Width, Rect.Height) + ")";
    }
}

namespace System.Windows.Shapes
{
    /// <summary>
    /// Brushes and path data are kept as the markup gives them; nothing is drawn.
    /// </summary>
    public class Shape : FrameworkElement
    {
        public string Fill { get; set; }
        public string Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Rectangle : Shape
    {
    }

    public class Path : Shape
    {
        public string Data { get; set; }
    }
}
