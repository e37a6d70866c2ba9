/*
 * Turns drags on a set of thumbs into moving, resizing and rotating a box, and mirrors each change
 * onto the IAdornedObject it is attached to. The constructor gives each named thumb a DragData
 * record of sign multipliers and a base cursor angle. A drag-start handler records the operation
 * and the dragged thumb. thumb_MouseMove then turns each pointer delta into new _x, _y, _angle,
 * Width and Height values and applies them to trTranslate, trRotate and the adorned object. Drag
 * completion or mouse-up sets the state back to None. A cursor path is shown when the pointer
 * enters a thumb and is then moved and rotated to follow the pointer and the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;

namespace TileMaster
{
    public partial class Adorner : UserControl
    {
        #region enums
        /// <summary>
        /// None means no drag is running, and Move, Size and Rotate choose the branch taken in
        /// thumb_MouseMove.
        /// </summary>
        private enum DragType { None, Size, Rotate, Move }
        #endregion enums

        #region members
        private const double PI = Math.PI;

        /// <summary>
        /// _x and _y are the box's top-left translation and _angle its rotation in degrees. They
        /// are the working copy that each mouse move updates and then pushes to the transforms and
        /// the adorned object.
        /// </summary>
        private double _x = 100, _y = 0, _angle = 0;
        /// <summary>
        /// Holds one DragData per thumb, filled in by the constructor; looking up any other thumb
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Thumb, DragData> _dragData = new Dictionary<Thumb, DragData>();

        private IAdornedObject _adornedObject = null;

        private Point _mousePosRelativeToThis;
        private Point _lastMousePos;
        private DragType _currentDragOperation = DragType.None;
        /// <summary>
        /// While false, the next mouse move only records a starting point, so the first delta is
        /// not measured from an old position.
        /// </summary>
        private bool _lastMousePosInitialized = false;

        /// <summary>
        /// When true, a resize grows both opposite sides equally so the centre stays put; when
        /// false, the side opposite the dragged handle stays fixed.
        /// </summary>
        private bool _preserveCenterOnResize = false;
        /// <summary>
        /// Non-null only while a drag runs; thumb_MouseLeave checks it to keep the cursor visible
        /// during a drag.
        /// </summary>
        private Thumb _draggedThumb = null;

        private CursorData _currentCursorData = new CursorData();

        private Rect _borderClipRect = new Rect(6, 6, 0, 0);
        #endregion members

        #region public methods
        /// <summary>
        /// Copies position, angle and size from the object into the box and its transforms so the
        /// handles line up with it. Later drags write their changes back to the same object.
        /// </summary>
        public void SetAdornedObject(IAdornedObject adornedObject)
        {
            _adornedObject = adornedObject;
            _x = _adornedObject.X;
            _y = _adornedObject.Y;
            _angle = _adornedObject.Angle;
            Width = _adornedObject.Width;
            Height = _adornedObject.Height;

            trTranslate.X = _x;
            trTranslate.Y = _y;
            trRotate.Angle = _angle;
        }
        #endregion public methods

        #region private classes
        /// <summary>
        /// Per-thumb constants: a base cursor angle in degrees, the multipliers that map a pointer
        /// delta to a size and position change, and which corner a rotate handle sits at.
        /// </summary>
        private class DragData
        {
            public double CursorAngle = 0;
            public DragType DragType;
            public bool RotateIsLeft = true, RotateIsTop = true;

            public double RotateAdornerAngleRad = 0;

            /// <summary>
            /// The change factors are -1, 0 or 1. Left and top handles use -1, so dragging them
            /// outward, which is a negative delta, still grows the size, and 0 leaves that axis
            /// unchanged.
            /// </summary>
            public double WidthChange = 0, HeightChange = 0;
            public double HSignInverse = 1, VSign = 0;
        }

        /// <summary>
        /// Tracks the cursor path currently shown: its transforms and the base angle of the thumb
        /// under the pointer.
        /// </summary>
        private class CursorData
        {
            public double InitAngle = 0;
            public TranslateTransform Translate = null;
            public RotateTransform Rotate = null;
        }
        #endregion private classes

        public Adorner()
        {
            InitializeComponent();

            _dragData.Add(resize00, new DragData { CursorAngle = 45, DragType = DragType.Size, WidthChange = -1, HeightChange = -1, HSignInverse = -1, VSign = 1 });
            _dragData.Add(resize10, new DragData { CursorAngle = 135, DragType = DragType.Size, WidthChange = 1, HeightChange = -1, HSignInverse = 1, VSign = 1 });
            _dragData.Add(resize01, new DragData { CursorAngle = 135, DragType = DragType.Size, WidthChange = -1, HeightChange = 1, HSignInverse = -1, VSign = -1 });
            _dragData.Add(resize11, new DragData { CursorAngle = 45, DragType = DragType.Size, WidthChange = 1, HeightChange = 1, HSignInverse = 1, VSign = -1 });
            _dragData.Add(resizeTop, new DragData { CursorAngle = 90, DragType = DragType.Size, WidthChange = 0, HeightChange = -1, HSignInverse = -1, VSign = 1 });
            _dragData.Add(resizeBottom, new DragData { CursorAngle = 90, DragType = DragType.Size, WidthChange = 0, HeightChange = 1, HSignInverse = 1, VSign = -1 });
            _dragData.Add(resizeLeft, new DragData { CursorAngle = 0, DragType = DragType.Size, WidthChange = -1, HeightChange = 0, HSignInverse = -1, VSign = 1 });
            _dragData.Add(resizeRight, new DragData { CursorAngle = 0, DragType = DragType.Size, WidthChange = 1, HeightChange = 0, HSignInverse = 1, VSign = -1 });

            // Rotate handles only record their corner, and their cursor angles step by 90 degrees
            // from one corner to the next.
            _dragData.Add(rotate00, new DragData { CursorAngle = 0, DragType = DragType.Rotate, RotateIsLeft = true, RotateIsTop = true });
            _dragData.Add(rotate10, new DragData { CursorAngle = 90, DragType = DragType.Rotate, RotateIsLeft = false, RotateIsTop = true });
            _dragData.Add(rotate01, new DragData { CursorAngle = 270, DragType = DragType.Rotate, RotateIsLeft = true, RotateIsTop = false });
            _dragData.Add(rotate11, new DragData { CursorAngle = 180, DragType = DragType.Rotate, RotateIsLeft = false, RotateIsTop = false });

            _dragData.Add(thumbMove, new DragData { CursorAngle = 0, DragType = DragType.Move });
        }

        #region event handlers
        private void rotate_DragStarted(object sender, DragStartedEventArgs e)
        {
            _currentDragOperation = DragType.Rotate;
            _draggedThumb = (Thumb)sender;

            _mousePosRelativeToThis = trRotate.Inverse.Transform(new Point(e.HorizontalOffset - _x, e.VerticalOffset - _y));

            // The offset depends on the current Width and Height, so it is worked out again at
            // each drag start. thumb_MouseMove adds it so that the angle reads 0 when the pointer
            // sits on the handle's corner of the unrotated box.
            DragData data = _dragData[_draggedThumb];

            // get the start angle for the adorner in radians
            data.RotateAdornerAngleRad = GetRotateAdornerAngle(data, Width / 2, Height / 2);
        }

        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            Thumb thumb = (Thumb)sender;
            DragData data = _dragData[thumb];

            ShowCursor(data.DragType, e.GetPosition(this), data.CursorAngle);
        }

        /// <summary>
        /// The cursor stays up while a drag carries the pointer off its thumb.
        /// </summary>
        private void thumb_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_draggedThumb == null)
            {
                HideAllCursors();
            }
        }

        /// <summary>
        /// Returns Math.Atan2 of the half sizes, signed by the handle's corner, minus π. For the
        /// top-left handle on a 200 by 100 box, Atan2(100, 50) ≈ 1.107, which gives ≈ -2.034
        /// radians.
        /// </summary>
        private double GetRotateAdornerAngle(DragData data, double centerX, double centerY)
        {
            double oppos;
            if (data.RotateIsLeft)
            {
                oppos = centerX;
            }
            else
            {
                oppos = -centerX;
            }

            double adjacent;
            if (data.RotateIsTop)
            {
                adjacent = centerY;
            }
            else
            {
                adjacent = -centerY;
            }

            return Math.Atan2(oppos, adjacent) - PI;
        }

        private double RadFromDeg(double angle)
        {
            return angle * PI / 180.0;
        }
        private double DegFromRad(double angle)
        {
            return angle * 180.0 / PI;
        }

        /// <summary>
        /// Works out the pointer delta since the previous call, and the operation chosen at drag
        /// start decides how that delta changes the box. With None, nothing changes, but the
        /// starting point is still updated at the end.
        /// </summary>
        private void thumb_MouseMove(object sender, MouseEventArgs e)
        {
            _mousePosRelativeToThis = e.GetPosition(this);
            if (!_lastMousePosInitialized)
            {
                _lastMousePos.X = _mousePosRelativeToThis.X;
                _lastMousePos.Y = _mousePosRelativeToThis.Y;
                _lastMousePosInitialized = true;
                return;
            }

            Point diff = new Point();
            diff.X = _mousePosRelativeToThis.X - _lastMousePos.X;
            diff.Y = _mousePosRelativeToThis.Y - _lastMousePos.Y;

            UpdateCursorPos(_mousePosRelativeToThis);

            switch (_currentDragOperation)
            {
                case DragType.Move:
                    _x += diff.X;
                    _y += diff.Y;
                    trTranslate.X = _x;
                    trTranslate.Y = _y;

                    if (_adornedObject != null)
                    {
                        _adornedObject.X = _x;
                        _adornedObject.Y = _y;
                    }

                    break;

                case DragType.Rotate:
                    {
                        double halfWidth = Width / 2;
                        double halfHeight = Height / 2;
                        Point center = new Point(_x + halfWidth, _y + halfHeight);
                        var drag = _dragData[_draggedThumb];

                        // Atan2 of the pointer relative to the centre, plus the start offset,
                        // gives the angle in degrees. Example: a 200 by 100 box at _x = _y = 0
                        // with the top-left handle at (0, 0) gives Atan2(100, -50) ≈ 2.034, and
                        // adding -2.034 gives 0.
                        _angle = DegFromRad(Math.Atan2(center.X - _mousePosRelativeToThis.X,
                                                       -(center.Y - _mousePosRelativeToThis.Y)) + drag.RotateAdornerAngleRad);
                        trRotate.Angle = _angle;

                        if (_adornedObject != null)
                        {
                            _adornedObject.Angle = _angle;
                        }

                        UpdateCursorAngle();
                    }
                    break;

                case DragType.Size:
                    {
                        // Rotating the delta back by the box's angle expresses it along the box's
                        // own width and height axes, so a rotated handle still resizes along its
                        // side.
                        Point rotatedDiff = trRotate.Inverse.Transform(diff);
                        DragData data = _dragData[_draggedThumb];
                        double widthDiff = rotatedDiff.X;
                        double heightDiff = rotatedDiff.Y;

                        // Doubling the change grows both sides. Example: dragging the right handle
                        // 10 along the box's axis gives widthDiff 20, so Width grows by 20 and _x
                        // moves back 10.
                        if (_preserveCenterOnResize)
                        {
                            widthDiff *= data.WidthChange * 2;
                            heightDiff *= data.HeightChange * 2;

                            // The clamp stops the size going below zero. For example, Width 5 with
                            // widthDiff -8 becomes -5, leaving Width at 0.
                            if (Width + widthDiff < 0)
                            {
                                widthDiff = -Width;
                            }
                            if (Height + heightDiff < 0)
                            {
                                heightDiff = -Height;
                            }

                            // half size
                            double halfWidthSize = widthDiff / 2;
                            double halfHeightSize = heightDiff / 2;

                            // width and height
                            this.Width += widthDiff;
                            this.Height += heightDiff;
                            if (_adornedObject != null)
                            {
                                _adornedObject.Width = this.Width;
                                _adornedObject.Height = this.Height;
                            }

                            // top left
                            _x -= halfWidthSize;
                            _y -= halfHeightSize;
                        }
                        else
                        {
                            widthDiff *= data.WidthChange;
                            heightDiff *= data.HeightChange;

                            if (Width + widthDiff < 0)
                            {
                                widthDiff = -Width;
                            }
                            if (Height + heightDiff < 0)
                            {
                                heightDiff = -Height;
                            }

                            double halfWidthSize = widthDiff / 2;
                            double halfHeightSize = heightDiff / 2;

                            // move centre vector
                            Point move = new Point(data.HSignInverse * halfWidthSize, data.VSign * halfHeightSize);
                            // The rotated half-change corrects the top-left for the pivot at the
                            // centre. At angle 0, dragging the left handle 10 to the left gives
                            // widthDiff 10 and move (-5, 0), so halfWidthMove is -10 and _x drops
                            // 10 while the right edge stays. The right handle gives move (5, 0),
                            // so halfWidthMove is 0 and _x stays.
                            Point moveTransform = trRotate.Inverse.Transform(move);
                            double halfWidthMove = moveTransform.X - halfWidthSize; // this is what we actually add to "x"
                            double halfHeightTopMove = moveTransform.Y + halfHeightSize; // this is what we actually subtract from "y"

                            // width and height
                            this.Width += widthDiff;
                            this.Height += heightDiff;
                            if (_adornedObject != null)
                            {
                                _adornedObject.Width = this.Width;
                                _adornedObject.Height = this.Height;
                            }

                            // top left
                            _x += halfWidthMove;
                            _y -= halfHeightTopMove;
                        }

                        // Both branches may shift the top-left, so position is pushed after every
                        // resize.
                        trTranslate.X = _x;
                        trTranslate.Y = _y;
                        if (_adornedObject != null)
                        {
                            _adornedObject.X = _x;
                            _adornedObject.Y = _y;
                        }
                    }
                    break;
            }

            // Saving the pointer here keeps each delta relative to the previous move only.
            _lastMousePos.X = _mousePosRelativeToThis.X;
            _lastMousePos.Y = _mousePosRelativeToThis.Y;
        }

        /// <summary>
        /// Starts a move without a thumb drag, for example from a click on another element.
        /// thumb_DragStarted does not read its event arguments, so null is passed.
        /// </summary>
        public void StartMoveDrag()
        {
            _lastMousePosInitialized = false;
            thumb_DragStarted(thumbMove, null);
        }

        private void thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            _currentDragOperation = _dragData[(Thumb)sender].DragType;
            _draggedThumb = (Thumb)sender;
        }

        private void thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _currentDragOperation = DragType.None;
            _draggedThumb = null;
        }

        /// <summary>
        /// Ends a drag the same way as thumb_DragCompleted; after this, mouse moves change nothing
        /// and thumb_MouseLeave can hide cursors again.
        /// </summary>
        private void thumbMove_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _currentDragOperation = DragType.None;
            _draggedThumb = null;
        }
        #endregion event handlers

        #region private methods
        private void HideAllCursors()
        {
            pathSize.Visibility = Visibility.Collapsed;
            pathRotate.Visibility = Visibility.Collapsed;

            _currentCursorData.Translate = null;
        }

        /// <summary>
        /// Only Rotate and Size have cursor paths, and any other type throws ArgumentException
        /// after all cursors have been hidden.
        /// </summary>
        private void ShowCursor(DragType type, Point pos, double angle)
        {
            HideAllCursors();
            _currentCursorData.InitAngle = angle;

            switch (type)
            {
                case DragType.Rotate:
                    pathRotate.Visibility = Visibility.Visible;
                    _currentCursorData.Rotate = pathRotateRotate;
                    _currentCursorData.Translate = pathRotateTranslate;
                    break;

                case DragType.Size:
                    pathSize.Visibility = Visibility.Visible;
                    _currentCursorData.Rotate = pathSizeRotate;
                    _currentCursorData.Translate = pathSizeTranslate;
                    break;

                default:
                    throw new ArgumentException("Unsupported mouse cursor: " + type.ToString());
            }

            UpdateCursorAngle();
            UpdateCursorPos(pos);
        }

        /// <summary>
        /// The cursor's angle is the thumb's base angle plus the box's angle, so a 0-degree size
        /// cursor on a box rotated 30 degrees points at 30 degrees.
        /// </summary>
        private void UpdateCursorAngle()
        {
            _currentCursorData.Rotate.Angle = _currentCursorData.InitAngle + _angle;
        }

        private void UpdateCursorPos(Point pos)
        {
            UpdateCursorPos(pos.X, pos.Y);
        }

        /// <summary>
        /// Does nothing while no cursor is shown, because HideAllCursors clears Translate.
        /// </summary>
        private void UpdateCursorPos(double x, double y)
        {
            if (_currentCursorData.Translate == null)
            {
                return;
            }

            _currentCursorData.Translate.X = x;
            _currentCursorData.Translate.Y = y;
        }

        /// <summary>
        /// Only the clip's width and height follow the grid; its origin keeps the offset set on the
        /// field.
        /// </summary>
        private void gridControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _borderClipRect.Width = e.NewSize.Width;
            _borderClipRect.Height = e.NewSize.Height;

            borderClip.Rect = _borderClipRect;
        }
        #endregion private methods
    }
}
