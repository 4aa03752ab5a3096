/*
 * Holds a start and end point plus two circle handles in ExtraShapes. Every change to the points,
 * whether by drawing, moving, resizing, scaling or rotating, ends in SetCoordinates, which
 * repositions the handles and BoundingRect. While Shift is held, the point being drawn or dragged
 * snaps to the nearest 45-degree direction around the other point. Hovering a handle in select
 * mode records in DraggablePoint which point a resize will move.
 */
using DrawingSystem.History.Serializers;
using DrawingSystem.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    public abstract class TwoPointsEntity : BaseEntity
    {
        public Point Start { get; private set; }
        public Point End { get; private set; }

        protected LinePoints DraggablePoint { get; set; }

        public TwoPointsEntity(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
            Start = pos;
            // End stays at (0,0) until the first Expand.
            CreateExtraShapes(ctrl);
        }

        public TwoPointsEntity(IDrawingController ctrl, TwoPointsEntitySerializer serializer) : base(ctrl, serializer)
        {
            Start = serializer.Start;
            End = serializer.End;
            CreateExtraShapes(ctrl);
        }

        private void CreateExtraShapes(IDrawingController ctrl)
        {
            const int numPoints = 2;
            for (int i = 0; i < numPoints; i++)
            {
                Shape shape = CreatePointCircle();
                shape.MouseUp += ctrl.CheckCurrentState;
                shape.MouseDown += OnPointMouseDown;
                shape.MouseUp += OnPointMouseUp;
                shape.MouseEnter += OnPointMouseEnter;
                shape.MouseLeave += OnPointMouseLeave;
                // Index order matters: SetCoordinates places index 0 at Start and index 1 at End.
                ExtraShapes.Add(shape);
            }
        }

        public override void Expand(Point pos)
        {
            // LastPos is kept so that ModifiersChanged can redo the expansion at the same pointer
            // position.
            LastPos = pos;
            End = pos;
            if (ShiftState)
            {
                End = RecalculateInto45Degree(End, Start);
            }
            SetCoordinates();
        }

        /// <summary>
        /// Eight directions 45 degrees apart. Sine is compared to x and cosine to y, so angle 0
        /// points along +Y and π/2 along +X.
        /// </summary>
        private static readonly double[] PointAngles = [
            -3 * Math.PI / 4, -2 * Math.PI / 4, -1 * Math.PI / 4, 0 * Math.PI / 4,
            1 * Math.PI / 4, 2 * Math.PI / 4, 3 * Math.PI / 4, 4 * Math.PI / 4
            ];
        /// <summary>
        /// Keeps the distance from origin and points in the nearest of the eight directions.
        /// Example: origin (0,0) and point (10,1) gives length of about 10.05, snapped to
        /// (10.05,0). If point equals origin, length is 0 and the division gives NaN; every
        /// comparison then fails, bestAngle stays null and point is returned unchanged.
        /// </summary>
        private Point RecalculateInto45Degree(Point point, Point origin)
        {
            double length = Math.Sqrt(Math.Pow(point.X - origin.X, 2) + Math.Pow(point.Y - origin.Y, 2));
            double pX = (point.X - origin.X) / length;
            double pY = (point.Y - origin.Y) / length;

            double? bestAngle = null;
            double minDistance = double.PositiveInfinity;
            foreach (double angle in PointAngles)
            {
                double diffX = Math.Abs(pX - Math.Sin(angle));
                double diffY = Math.Abs(pY - Math.Cos(angle));
                // The sum of absolute differences between the unit vector and each direction's
                // vector; the smallest sum picks the direction.
                double distance = diffX + diffY;
                if (distance < minDistance)
                {
                    minDistance = distance;
                    bestAngle = angle;
                }
            }

            if (bestAngle != null)
            {
                double angle = bestAngle.GetValueOrDefault();
                pX = Math.Sin(angle);
                pY = Math.Cos(angle);
                // The point at distance length along +Y from origin corresponds to angle 0, and it
                // is passed to RotationHelper.RotatePoint with the chosen sine and cosine.
                return RotationHelper.RotatePoint(new Point(origin.X, origin.Y + length), origin, pX, pY);
            }

            return point;
        }

        protected override void ModifiersChanged()
        {
            // After commit, a zero-delta resize re-applies the dragged handle at LastPos with the
            // new Shift state. Before commit, the drawing is re-expanded instead.
            if (IsCommitted)
            {
                DoResize(0, 0);
            }
            else
            {
                Expand(LastPos);
            }
        }

        public override void RecalculateCoordinates(int offsetX, int offsetY, double scaleX, double scaleY)
        {
            // Only scaling is applied to the points here; the offsets are just passed on to the
            // base method.
            Start = new Point(Start.X * scaleX, Start.Y * scaleY);
            End = new Point(End.X * scaleX, End.Y * scaleY);
            base.RecalculateCoordinates(offsetX, offsetY, scaleX, scaleY);
        }

        public override void RotateLeft(Point origin)
        {
            Start = RotationHelper.RotatePointLeft(Start, origin);
            End = RotationHelper.RotatePointLeft(End, origin);
            base.RotateLeft(origin);
        }

        public override void RotateRight(Point origin)
        {
            Start = RotationHelper.RotatePointRight(Start, origin);
            End = RotationHelper.RotatePointRight(End, origin);
            base.RotateRight(origin);
        }

        protected override void SelectAction(MouseEventArgs e)
        {
            SetCoordinates();
        }

        protected override void DoMove(double deltaX, double deltaY)
        {
            base.DoMove(deltaX, deltaY);
            Start = new Point(Start.X + deltaX, Start.Y + deltaY);
            End = new Point(End.X + deltaX, End.Y + deltaY);
            SetCoordinates();
        }

        protected override void DoResize(double deltaX, double deltaY)
        {
            // The deltas are ignored. The hovered handle jumps to LastPos, snapped around the
            // fixed opposite point while Shift is held. Any other DraggablePoint value only
            // refreshes coordinates.
            switch (DraggablePoint)
            {
                case LinePoints.Start:
                    if (ShiftState)
                    {
                        Start = RecalculateInto45Degree(LastPos, End);
                    }
                    else
                    {
                        Start = LastPos;
                    }
                    break;
                case LinePoints.End:
                    if (ShiftState)
                    {
                        End = RecalculateInto45Degree(LastPos, Start);
                    }
                    else
                    {
                        End = LastPos;
                    }
                    break;
            }
            SetCoordinates();
        }

        protected override Size SetCoordinates()
        {
            SetPointCircleZoom();
            Shape startCircle = ExtraShapes[0];
            Shape endCircle = ExtraShapes[1];
            // Dividing by zoom keeps handles the same on-screen size; at zoom 2 the radius is 2.5
            // canvas units, and each circle's corner sits one radius up and left of its point.
            double radius = 5 / ctrl.CanvasZoom;
            Canvas.SetLeft(startCircle, Start.X - radius);
            Canvas.SetTop(startCircle, Start.Y - radius);
            Canvas.SetLeft(endCircle, End.X - radius);
            Canvas.SetTop(endCircle, End.Y - radius);

            // The smaller coordinates form the top-left corner, e.g. Start (10,40) and End (30,10)
            // give (10,10) with size 20 x 30.
            Size size = new(Math.Abs(End.X - Start.X), Math.Abs(End.Y - Start.Y));
            double left = Math.Min(Start.X, End.X);
            double top = Math.Min(Start.Y, End.Y);
            BoundingRect = new System.Windows.Rect(new Point(left, top), size);
            return size;
        }

        protected override void OnPointMouseEnter(object sender, MouseEventArgs e)
        {
            // The event is marked handled before the mode check, so it stops here even outside
            // select mode.
            e.Handled = true;
            if (MouseMode != MouseMovingMode.SelectMode)
            {
                return;
            }
            if (sender is Shape circle)
            {
                // The handle index plus one becomes the LinePoints value that DoResize switches
                // on, so the enum numbering must match the ExtraShapes order.
                DraggablePoint = (LinePoints)(ExtraShapes.IndexOf(circle) + 1);
            }
            ctrl.SetCursor(Cursors.SizeAll);
        }
    }
}
