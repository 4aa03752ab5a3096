/*
 * Handles entities laid out as a box with Left, Top, Right and Bottom edges. While drawing, Expand
 * spans the box between the fixed anchor X,Y and the pointer, and with Shift can square it.
 * SetCoordinates puts the edges back in order, sizes the main shape with room for its stroke and
 * updates BoundingRect. Moving, rescaling and rotating all change the four edges and end in
 * SetCoordinates. Resize, selection and stroke calls are left empty at this level.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DrawingSystem.Element;
using DrawingSystem.Utils;
using DrawingSystem.History.Serializers;

namespace DrawingSystem.Entities
{
    public abstract class BaseMultiPointsEntity : BaseEntity, IFourCorners
    {
        public BaseMultiPointsEntity(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
        }

        public BaseMultiPointsEntity(IDrawingController ctrl, MultiPointsEntitySerializer serializer) : base(ctrl, serializer)
        {
            // Only the four edges are restored here; the anchor X and Y keep their defaults.
            Top = serializer.Top;
            Left = serializer.Left;
            Bottom = serializer.Bottom;
            Right = serializer.Right;
        }

        public double Top { get; set; }
        public double Left { get; set; }
        public double Bottom { get; set; }
        public double Right { get; set; }

        /// <summary>
        /// Maintains a square form for Rect and Circle entities
        /// when the shift button is pressed; returns FALSE for all other entities
        /// </summary>
        protected virtual bool RectModeAllowed => true;

        // creates a number of point circles
        // which can be used to drag / resize the entity
        protected void CreateExtraShapes(int number)
        {
            // creates a number of point circles depending on the entity type
            for (int i = 0; i < number; i++)
            {
                // Each circle is wired to the handle handlers, so pressing one puts the entity
                // into ResizeMode. It is also added to ExtraShapes, so SetPointCircleZoom sizes it
                // with the zoom.
                var pointShape = CreatePointCircle();
                pointShape.MouseDown += OnPointMouseDown;
                pointShape.MouseUp += OnPointMouseUp;
                pointShape.MouseEnter += OnPointMouseEnter;
                pointShape.MouseLeave += OnPointMouseLeave;

                ExtraShapes.Add(pointShape);
            }
        }

        public override void Expand(Point pos)
        {
            LastPos = pos;

            // The anchor stays fixed and the pointer may be on either side of it, so anchor X 50
            // and pointer X 20 give Left 20 and Right 50.
            this.Left = Math.Min(X, pos.X);
            this.Right = Math.Max(X, pos.X);
            
            this.Top = Math.Min(Y, pos.Y);
            this.Bottom = Math.Max(Y, pos.Y);

            if (RectModeAllowed && ShiftState)
            {
                // The two flags tell ResizeShapeHelper on which side of the anchor the pointer
                // lies.
                bool isRight = LastPos.X > X;
                bool isBottom = LastPos.Y > Y;

                ResizeShapeHelper.RecalculateIntoRect(this, isRight, isBottom);
            }

            SetCoordinates();
        }

        protected override void ModifiersChanged()
        {
            if (RectModeAllowed)
            {
                // After commit, a modifier change re-runs DoResize with the last pointer delta.
                // While still drawing, it re-runs Expand at the last pointer position, so pressing
                // or releasing Shift reshapes the box without moving the mouse.
                if (IsCommitted)
                {
                    var deltaX = this.LastPos.X - this.StartDragPoint.X;
                    var deltaY = this.LastPos.Y - this.StartDragPoint.Y;
                    DoResize(deltaX, deltaY);
                }
                else
                {
                    Expand(LastPos);
                }
            }
        }

        public override void RecalculateCoordinates(int offsetX, int offsetY, double scaleX, double scaleY)
        {
            // Edges are first scaled about the canvas origin, then the base class scales the
            // stroke and shifts by the negated offset. Left 10 with scaleX 2 and offsetX 5 ends at
            // 15.
            Left *= scaleX;
            Top *= scaleY;

            Right *= scaleX;
            Bottom *= scaleY;

            base.RecalculateCoordinates(offsetX, offsetY, scaleX, scaleY);
        }

        protected override Size SetCoordinates()
        {
            SetPointCircleZoom();

            // Rotation or direct assignment can invert the edges; swapping restores Left <= Right
            // and Top <= Bottom before sizes are computed.
            if (Right < Left)
            {
                this.FlipHorizontally();
            }

            if (Bottom < Top)
            {
                this.FlipVertically();
            }

            var sizeX = Right - Left;
            var sizeY = Bottom - Top;
            var thickWidth = GetActualStrokeThickness();
            var blurRadius = GetActualBlurRadius();

            // The shape is enlarged by the stroke width so the stroke has room around the box.
            // With Left 100, Right 160 and stroke 4, the width is 64 and the left edge is 98. The
            // top is shifted by half of stroke minus blur radius, so stroke 4 with blur 2 places
            // it 1 unit above Top.
            MainShape.Width = sizeX + thickWidth;
            MainShape.Height = sizeY + thickWidth;
            Canvas.SetLeft(MainShape, Left - thickWidth / 2);
            Canvas.SetTop(MainShape, Top - (thickWidth - blurRadius) / 2);
            
            // BoundingRect is the bare box without stroke or blur, and it is what FinishMoving
            // reports.
            BoundingRect = new System.Windows.Rect(Left, Top, sizeX, sizeY);

            return new Size(sizeX, sizeY);
        }

        protected virtual void FlipHorizontally()
        {
            Left += Right;
            Right = Left - Right;
            Left -= Right;
        }

        protected virtual void FlipVertically()
        {
            Top += Bottom;
            Bottom = Top - Bottom;
            Top -= Bottom;
        }

        protected abstract double GetActualStrokeThickness();

        protected abstract int GetActualBlurRadius();

        public override IEntitySerializer Serialize()
        {
            return null;
        }

        public override void RotateLeft(Point origin)
        {
            // Rotating both corners about origin can leave Right < Left or Bottom < Top.
            // base.RotateLeft then rotates the anchor and calls SetCoordinates, which swaps the
            // edges back.
            var rotatedPoint = RotationHelper.RotatePointLeft(new Point(Left, Top), origin);
            Left = rotatedPoint.X;
            Top = rotatedPoint.Y;
            rotatedPoint = RotationHelper.RotatePointLeft(new Point(Right, Bottom), origin);
            Right = rotatedPoint.X;
            Bottom = rotatedPoint.Y;
            base.RotateLeft(origin);
        }

        public override void RotateRight(Point origin)
        {
            var rotatedPoint = RotationHelper.RotatePointRight(new Point(Left, Top), origin);
            Left = rotatedPoint.X;
            Top = rotatedPoint.Y;
            rotatedPoint = RotationHelper.RotatePointRight(new Point(Right, Bottom), origin);
            Right = rotatedPoint.X;
            Bottom = rotatedPoint.Y;
            base.RotateRight(origin);
        }

        protected override void DoMove(double deltaX, double deltaY)
        {
            base.DoMove(deltaX, deltaY);

            // All four edges shift by the same delta, so the size stays unchanged; the anchor X,Y
            // is not moved.
            Left += deltaX;
            Right += deltaX;
            Top += deltaY;
            Bottom += deltaY;

            SetCoordinates();
        }
        
        /// <summary>
        /// Empty at this level, so in ResizeMode MouseMove changes nothing unless a subclass
        /// overrides this.
        /// </summary>
        protected override void DoResize(double deltaX, double deltaY)
        {}

        protected override void OnPointMouseEnter(object sender, MouseEventArgs e)
        {}

        protected override void SelectAction(MouseEventArgs e)
        {}

        // circle/square/photo do ignore color/thickness/shadow settings
        public override void SetStrokeBrush(Brush brush)
        { }

        public override void SetStrokeThickness(int thickness)
        { }

        public override void SetStrokeShadow(bool shadowEnabled)
        { }
    }
}
