using System.Windows.Media;

namespace TileMaster
{
    /// <summary>
    /// Wraps a canvas child so the adorner can drive its position, size and tilt through
    /// IAdornedObject. X and Y are the canvas Left and Top attached values.
    /// </summary>
    public class AdornedObject : IAdornedObject
    {
        public AdornedObject(System.Windows.FrameworkElement element, double angle) : this(element)
        {
            Angle = angle;
        }

        /// <summary>
        /// Sets position as well as tilt, so the element must sit directly in a Canvas for X and Y
        /// to have any effect.
        /// </summary>
        public AdornedObject(System.Windows.FrameworkElement element, double x, double y, double angle) : this(element)
        {
            X = x;
            Y = y;
            Angle = angle;
        }

        public AdornedObject(System.Windows.FrameworkElement element)
        {
            _adornedElement = element;

            // Rotation pivots on the element centre, matching the adorner, which also rotates
            // about its centre; with another origin the frame and picture would drift apart when
            // tilted.
            _adornedElement.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);

            // The element's RenderTransform is replaced outright, so any transform set on it in
            // markup is lost.
            _rotate = new RotateTransform();
            _adornedElement.RenderTransform = _rotate;
        }

        /// <summary>
        /// Degrees, clockwise, as RotateTransform uses.
        /// </summary>
        public double Angle
        {
            get
            {
                return _rotate.Angle;
            }

            set
            {
                _rotate.Angle = value;
            }
        }

        public double X
        {
            get
            {
                return System.Windows.Controls.Canvas.GetLeft(_adornedElement);
            }

            set
            {
                System.Windows.Controls.Canvas.SetLeft(_adornedElement, value);
            }
        }

        public double Y
        {
            get
            {
                return System.Windows.Controls.Canvas.GetTop(_adornedElement);
            }

            set
            {
                System.Windows.Controls.Canvas.SetTop(_adornedElement, value);
            }
        }

        public double Width
        {
            get
            {
                return _adornedElement.Width;
            }

            set
            {
                _adornedElement.Width = value;
            }
        }

        public double Height
        {
            get
            {
                return _adornedElement.Height;
            }

            set
            {
                _adornedElement.Height = value;
            }
        }

        private RotateTransform _rotate;
        private System.Windows.FrameworkElement _adornedElement;
    }
}
