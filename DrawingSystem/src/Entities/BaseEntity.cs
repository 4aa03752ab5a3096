/*
 * Base for drawable canvas entities: it owns one main WPF shape plus extra shapes used as handle
 * circles, and keeps stroke, shadow and position in step with the controller's zoom. Commit wires
 * mouse handlers to the main shape, lays it out and reports a first move unless the entity was
 * restored. Mouse input runs a small state machine. Mouse down picks drag mode, and pressing a
 * handle picks resize mode. Each move sends the delta since the previous event to DoMove or
 * DoResize. Mouse up returns to select mode and reports a finished move once through FinishMoving.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Collections.Generic;
using DrawingSystem.Utils;
using DrawingSystem.History.Serializers;

namespace DrawingSystem.Entities
{
    public abstract class BaseEntity : IDrawingEntity
    {
        #region constsants
        /// <summary>
        /// Handle circle diameter at zoom 1; SetPointCircleZoom divides it by the canvas zoom.
        /// </summary>
        protected const int POINT_SIZE = 10;
        protected const int BLUR_RADIUS = 2;

        #endregion

        #region fields
        protected IDrawingController ctrl;
        /// <summary>
        /// One effect instance is shared by the main shape and every handle circle made by
        /// CreatePointCircle.
        /// </summary>
        protected readonly Effect shadowEffect = new DropShadowEffect
        {
            BlurRadius = BLUR_RADIUS,
            ShadowDepth = 1,
            Direction = -90,
            Color = Colors.Black,
            Opacity = 0.75
        };
        protected Shape MainShape;
        protected List<Shape> ExtraShapes = new List<Shape>();
        private bool _shadowEnabled;
        #endregion

        #region properties
        /// <summary>
        /// Chooses what MouseMove does with the pointer delta: DragMode moves, ResizeMode resizes,
        /// SelectMode does neither.
        /// </summary>
        protected MouseMovingMode MouseMode { get; set; } = MouseMovingMode.SelectMode;
        public double X { get; protected set; }
        public double Y { get; protected set; }
        protected Point StartDragPoint { get; set; }
        /// <summary>
        /// Last pointer position seen by MouseMove or passed to Expand; derived classes read it
        /// when modifier keys change.
        /// </summary>
        protected Point LastPos;

        /// <summary>
        /// This flag is set only in BeforeActivate and BeforeDeactivate. OnMouseDown reads it to
        /// decide whether to ask the controller to activate the shape.
        /// </summary>
        protected volatile bool IsActivated;
        /// <summary>
        /// Set at the end of Commit; BaseMultiPointsEntity uses it to choose between resizing and
        /// re-expanding when modifiers change.
        /// </summary>
        protected bool IsCommitted;
        /// <summary>
        /// Filled in by SetCoordinates in derived classes and handed to the controller by
        /// FinishMoving.
        /// </summary>
        public System.Windows.Rect BoundingRect { get; protected set; }

        protected virtual bool HasMoved { get; set; }

        protected virtual bool IsDraggable => true;

        #endregion

        #region constructors
        public BaseEntity(IDrawingController ctrl, Point pos)
        {
            this.ctrl = ctrl;
            X = pos.X;
            Y = pos.Y;
            LastPos = pos;
            // New entities take the controller's current shadow setting, while restored ones take
            // the serialized value.
            this._shadowEnabled = ctrl.ShadowEnabled;
        }

        public BaseEntity(IDrawingController ctrl, BaseEntitySerializer serializer)
        {
            this.ctrl = ctrl;
            this._shadowEnabled = serializer.ShadowEnabled;
            // Restored entities start outside their first edit, and HasRestored makes Commit skip
            // the forced move report.
            FirstEdit = false;
            HasRestored = true;
        }
        #endregion

        #region common properties
        public virtual Brush StrokeBrush => (MainShape != null) ? MainShape.Stroke : ctrl.StrokeBrush;

        public virtual int StrokeThickness
        {
            // Without a main shape the value is derived from the controller, so thickness 6 at
            // zoom 2 gives 3. The int cast truncates, so 5 at zoom 2 gives 2.
            get => (MainShape != null) ? (int) MainShape.StrokeThickness : (int) (ctrl.StrokeThickness / ctrl.CurrentZoom);
            protected set { }
        }

        public virtual bool ShadowEnabled
        {
            get => _shadowEnabled;
            protected set
            {
                // ApplyShadow runs only when the value actually changes.
                if (_shadowEnabled != value)
                {
                    _shadowEnabled = value;
                    ApplyShadow();
                }
            }
        }

        public virtual bool AddImmediate => false;

        public virtual bool IsSerialisable => true;

        public virtual bool IsBackground => false;

        public virtual bool HasDraft => false;
        #endregion

        #region helper methods
        /// <summary>
        /// Each read takes the live keyboard state at that moment, not the state of the event that
        /// led to the call.
        /// </summary>
        protected bool CtrlState => (Keyboard.Modifiers & ModifierKeys.Control) > 0;
        protected bool AltState => (Keyboard.Modifiers & ModifierKeys.Alt) > 0;
        protected bool ShiftState => (Keyboard.Modifiers & ModifierKeys.Shift) > 0;

        protected virtual void ApplyShadow()
        {
            if (MainShape != null)
            {
                MainShape.Effect = ShadowEnabled ? shadowEffect : null;
            }
        }

        protected Shape CreatePointCircle()
        {
            return new Ellipse
            {
                Width = POINT_SIZE,
                Height = POINT_SIZE,
                Fill = Brushes.White,
                Stroke = Brushes.White,
                Opacity = 0.9,
                Effect = shadowEffect
            };
        }

        protected void SetPointCircleZoom()
        {
            // The handle size is divided by the zoom, so 10 at zoom 2 gives 5.
            var size = POINT_SIZE / ctrl.CanvasZoom;

            foreach (var pointShape in ExtraShapes)
            {
                if (pointShape is Ellipse figure)
                {
                    figure.Width = size;
                    figure.Height = size;
                }
            }
        }
        #endregion

        #region actions

        public virtual void SetStrokeBrush(Brush brush)
        {
            if (MainShape != null)
            {
                MainShape.Stroke = brush;
            }
        }

        public virtual void SetStrokeThickness(int thickness)
        {
            SetStrokeThicknessImpl(thickness);
        }

        protected virtual void SetStrokeThicknessImpl(int thickness)
        {
            if (MainShape != null)
            {
                // The thickness is divided by the zoom, so 3 at zoom 2 gives 1.5.
                MainShape.StrokeThickness = thickness / ctrl.CurrentZoom;
            }
        }

        public virtual void SetStrokeShadow(bool shadowEnabled)
        {
            ShadowEnabled = shadowEnabled;
        }

        public virtual IEnumerable<UIElement> GetMainShapes()
        {
            yield return MainShape;
        }

        public virtual IEnumerable<UIElement> GetAllMainShapes()
        {
            return GetMainShapes();
        }

        public virtual IEnumerable<UIElement> GetExtraShapes()
        {
            return GetAllExtraShapes();
        }

        public virtual IEnumerable<UIElement> GetAllExtraShapes()
        {
            foreach (var item in ExtraShapes)
            {
                yield return item;
            }
        }

        public virtual void Commit()
        {
            // MainShape must already exist here; from now on the shape takes part in activation,
            // dragging and cursor changes.
            MainShape.MouseDown += OnMouseDown;
            MainShape.MouseMove += OnMouseMove;
            MainShape.MouseUp += OnMouseUp;
            MainShape.MouseEnter += OnMouseEnter;
            MainShape.MouseLeave += OnMouseLeave;

            SetCoordinates();

            // New entities force a move report so the controller learns of their placement;
            // restored ones are not reported.
            if (!HasRestored)
            {
                FinishMoving(force: true);
            }
            IsCommitted = true;
        }
        #endregion

        #region mouse handling

        protected virtual void DoMove(double deltaX, double deltaY)
        {
            this.ctrl.SetCursor(Cursors.SizeAll);
        }

        public virtual void MouseMove(MouseEventArgs e)
        {
            this.LastPos = ctrl.GetPosition(e);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;

                // This is set even in SelectMode, so pressing and moving without dragging or
                // resizing is still reported on mouse up.
                HasMoved = true;

                // The delta is measured since the previous event, not since the press.
                // StartDragPoint (10,10) and pointer (13,8) give DoMove(3, -2), and StartDragPoint
                // then becomes (13,8).
                var deltaX = this.LastPos.X - this.StartDragPoint.X;
                var deltaY = this.LastPos.Y - this.StartDragPoint.Y;

                switch (MouseMode)
                {
                    case MouseMovingMode.DragMode:
                        DoMove(deltaX, deltaY);
                        break;

                    case MouseMovingMode.ResizeMode:
                        DoResize(deltaX, deltaY);
                        break;
                }
            }

            // Updated on every move, pressed or not, so the next delta starts here and no distance
            // is applied twice.
            this.StartDragPoint = this.LastPos;
        }

        protected virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // Records the press point as the base for the first delta and clears HasMoved, so a
            // plain click reports no move.
            this.StartDragPoint = ctrl.GetPosition(e);
            HasMoved = false;

            if (!IsActivated)
            {
                ctrl.ActivateEntity(this);
            }
            // Only SelectMode switches to DragMode, so a mode already set, such as ResizeMode from
            // a handle, is kept.
            if (this.MouseMode == MouseMovingMode.SelectMode && IsDraggable)
            {
                this.MouseMode = MouseMovingMode.DragMode;
            }
        }

        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Events are ignored unless this is the controller's active entity, so a drag never
            // moves inactive shapes under the pointer.
            if (ctrl.ActiveEntity == this)
            {
                SelectAction(e);
                MouseMove(e);
            }
        }

        protected virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // The mode returns to SelectMode before SelectAction runs, and any movement since the
            // press is then reported once.
            this.MouseMode = MouseMovingMode.SelectMode;
            SelectAction(e);
            FinishMoving();
        }

        protected virtual void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // The cursor changes only in SelectMode, so an ongoing drag or resize keeps its
            // cursor.
            if (this.MouseMode == MouseMovingMode.SelectMode)
            {
                if (this.IsDraggable && ctrl.ActiveEntity == this)
                {
                    ctrl.SetCursor(Cursors.SizeAll);
                }
                else
                {
                    ctrl.SetCursor(Cursors.Cross);
                }
            }
        }

        protected virtual void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (this.MouseMode == MouseMovingMode.SelectMode)
            {
                ctrl.SetCursor(Cursors.Arrow);
            }
        }

        protected virtual void OnPointMouseDown(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // Pressing a handle sets ResizeMode, so later MouseMove calls send their deltas to
            // DoResize.
            this.MouseMode = MouseMovingMode.ResizeMode;
        }

        protected virtual void OnPointMouseUp(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            this.MouseMode = MouseMovingMode.SelectMode;
            FinishMoving();
        }

        protected virtual void OnPointMouseLeave(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // During a resize the cursor is kept even when the pointer slips off the small handle.
            if (this.MouseMode != MouseMovingMode.ResizeMode)
            {
                ctrl.SetCursor(Cursors.Arrow);
            }
        }

        // sent to the underlying entity just before it's activated/deactivated;
        // allows to dynamically substitute the implementing entity
        // (e.g. replace the line entity with an arrow one)
        public virtual void BeforeActivate()
        {
            IsActivated = true;
        }

        public virtual void BeforeDeactivate()
        {
            IsActivated = false;
            // From the first deactivation on, the entity is no longer in its first edit; derived
            // classes read FirstEdit to decide what to show.
            FirstEdit = false;
        }

        // sent to the active entity to inform it about keystroke on Ctrl/Alt/Shift
        public virtual bool HandleKeyPress(KeyEventArgs e)
        {
            // Shift and Ctrl only trigger ModifiersChanged and return false, so the key stays
            // unconsumed. A held Alt arrives in WPF as Key.System, and the Alt keys are marked
            // handled and reported as consumed.
            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    ModifiersChanged();
                    break;

                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.System:
                    ModifiersChanged();
                    e.Handled = true;
                    return true;
            }

            return false;
        }

        public virtual bool HandleKeyRelease(KeyEventArgs e)
        {
            // Release mirrors HandleKeyPress, so the modifier state is re-applied both when a key
            // goes down and when it comes up.
            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    ModifiersChanged();
                    break;

                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.System:
                    ModifiersChanged();
                    e.Handled = true;
                    return true;
            }

            return false;
        }

        public virtual void ResetMouseMode()
        {
            MouseMode = MouseMovingMode.SelectMode;
            ctrl.SetCursor(Cursors.Arrow);
            FinishMoving();
        }

        #endregion
        #region recalculate

        public virtual void RecalculateCoordinates(int offsetX, int offsetY, double scaleX, double scaleY)
        {
            if (MainShape != null)
            {
                // Stroke thickness scales by the mean of the two factors, so scaleX 2 and scaleY 1
                // give 1.5 times the thickness.
                MainShape.StrokeThickness *= (scaleX + scaleY) / 2;
            }

            // Offsets are removed by moving with negated values. In this class DoMove only sets
            // the cursor, so the actual shift comes from derived overrides.
            DoMove(-offsetX, -offsetY);
        }

        #endregion

        #region rotate

        public virtual void RotateLeft(Point origin)
        {
            // Only the anchor X,Y is rotated here; SetCoordinates then lays the shapes out again.
            var rotatedPoint = RotationHelper.RotatePointLeft(new Point(X, Y), origin);
            X = rotatedPoint.X;
            Y = rotatedPoint.Y;
            this.SetCoordinates();
        }

        public virtual void RotateRight(Point origin)
        {
            var rotatedPoint = RotationHelper.RotatePointRight(new Point(X, Y), origin);
            X = rotatedPoint.X;
            Y = rotatedPoint.Y;
            this.SetCoordinates();
        }
        #endregion

        #region FinishMoving
        // HasMoved must only be TRUE after actual movement.
        // should not fire on mere on mouse up / mouse down without moving a mouse
        protected virtual void FinishMoving(bool force)
        {
            // force true always reports a move, while force false discards any pending move
            // without reporting it.
            HasMoved = force;
            FinishMoving();
        }

        protected virtual void FinishMoving()
        {
            if (HasMoved)
            {
                // HasMoved is cleared right after reporting, so each movement is reported once and
                // a second call does nothing.
                ctrl.EntityHasMoved(this, BoundingRect);
                HasMoved = false;
            }
        }

        /// <summary>
        /// Hook run when Shift, Ctrl or Alt is pressed or released; it does nothing by default.
        /// </summary>
        protected virtual void ModifiersChanged()
        {
        }
        #endregion

        public abstract void Expand(Point pos);
        protected abstract void SelectAction(MouseEventArgs e);
        protected abstract void DoResize(double deltaX, double deltaY);
        protected abstract void OnPointMouseEnter(object sender, MouseEventArgs e);
        protected abstract Size SetCoordinates();
        public abstract IEntitySerializer Serialize();

        /// <summary>
        /// True for entities built from a position until BeforeDeactivate; the serializer
        /// constructor sets it to false.
        /// </summary>
        protected bool FirstEdit = true;
        /// <summary>
        /// True only for entities built from a serializer; Commit reads it to skip the forced first
        /// move report.
        /// </summary>
        private readonly bool HasRestored;
    }
}
