/*
 * Wraps a FrameworkElement placed on a Canvas so it can be handled as an IAdornedObject. X, Y,
 * Width, Height and Angle read and write the element's own Canvas position, size and rotation. The
 * constructor replaces the element's RenderTransform with a RotateTransform that pivots on the
 * element's centre, and Angle works through that transform.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TileMaster
{
    public class AdornedObject : IAdornedObject
    {
        /// <summary>
        /// The angle is in degrees because it goes straight to RotateTransform.Angle.
        /// </summary>
        public AdornedObject(FrameworkElement element, double angle) : this(element)
        {
            Angle = angle;
        }

        public AdornedObject(FrameworkElement element, double x, double y, double angle) : this(element)
        {
            X = x;
            Y = y;
            Angle = angle;
        }

        public AdornedObject(FrameworkElement element)
        {
            _adornedElement = element;

            // Setting the origin to (0.5, 0.5) makes the rotation turn about the element's centre
            // instead of its top-left corner.
            _adornedElement.RenderTransformOrigin = new Point(0.5, 0.5);

            _rotate = new RotateTransform();
            _adornedElement.RenderTransform = _rotate;
        }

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

        /// <summary>
        /// X and Y use the Canvas attached properties, so they only move the element when its
        /// parent is a Canvas.
        /// </summary>
        public double X
        {
            get
            {
                return Canvas.GetLeft(_adornedElement);
            }

            set
            {
                Canvas.SetLeft(_adornedElement, value);
            }
        }

        public double Y
        {
            get
            {
                return Canvas.GetTop(_adornedElement);
            }

            set
            {
                Canvas.SetTop(_adornedElement, value);
            }
        }

        /// <summary>
        /// Width and Height are the element's explicit sizes, not its rendered size, so an element
        /// sized only by layout reads NaN here.
        /// </summary>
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
        private FrameworkElement _adornedElement;
    }
}
