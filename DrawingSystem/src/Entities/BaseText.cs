/*
 * Displays an editable, rotatable text entity on a canvas as a WPF TextBlock with a white outline
 * "shadow" Path and an input cursor in front of it. Clicking the unrotated, activated text without
 * dragging starts edit mode. Key presses then go through HandleKeyPress, which edits via the
 * cursor and keeps the layout, the draft and the outline in sync. SetCoordinates is the single
 * place that puts the text, outline, cursor and selection border on the canvas, and nearly every
 * mutating method ends by calling it. Stroke thickness and font size are the same setting,
 * converted by ThicknessToSize and SizeToThickness.
 */
using DrawingSystem.History.Serializers;
using DrawingSystem.Utils;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    public abstract class BaseText : DashBoundedEntity
    {
        protected readonly TextBlock MainText;
        /// <summary>
        /// Outline of the glyphs, drawn behind MainText, with the same rotation and position.
        /// </summary>
        protected readonly Path TextShadow;

        private bool isEditMode;
        private int angle;
        internal readonly InputCursor inputCursor;

        protected bool _isRestored;

        /// <summary>
        /// Empty text is not serialisable, so a text box left blank is not written to history.
        /// </summary>
        public override bool IsSerialisable => TextData != null && TextData.Length > 0;

        protected bool IsEditMode
        {
            get => isEditMode;
            // A blink thread starts only on the false-to-true change, so setting true again does
            // not start a second one; any set to false runs the exit steps, even when edit mode is
            // already off.
            set
            {
                var shouldBlink = value && !isEditMode;

                isEditMode = value;

                if (shouldBlink)
                {
                    BlinkCursor();
                    ctrl.SetCursor(Cursors.IBeam);
                }

                if (!value)
                {
                    if (ExtraShapes.Count >= 2)
                    {
                        inputCursor.Hide();
                    }

                    FinishMoving(true);
                }
            }
        }

        public int RotationAngle
        {
            get => angle;
            // Folds the angle once by ±360. For example 180 + 90 = 270 becomes -90, and -90 - 90 =
            // -180 stays -180, so quarter-turn steps stay in {-180, -90, 0, 90, 180}.
            private set
            {
                angle = value;

                if (angle > 180)
                {
                    angle -= 360;
                }
                if (angle < -180)
                {
                    angle += 360;
                }
            }
        }

        public string TextData => MainText.Text;

        public BaseText(IDrawingController ctrl, Point pos) : this(ctrl, pos, string.Empty, 0) { }

        public BaseText(IDrawingController ctrl, Point pos, string text, int angle) : base(ctrl, pos)
        {
            // Inside this initializer MainText is still null, so StrokeBrush and StrokeThickness
            // fall back to the controller's values. For example, controller thickness 6 at zoom 2
            // gives int 3, which becomes font size 3 * 3.5 + 1 = 11.5.
            MainText = new TextBlock
            {
                Foreground = StrokeBrush,
                FontSize = ThicknessToSize(StrokeThickness),
                Text = text,
            };

            RotationAngle = angle;

            Left = pos.X;
            Top = pos.Y;

            CreateExtraObjects(out inputCursor, out TextShadow);

            SetCoordinates();
        }

        /// <summary>
        /// Restores from history: position comes through the base constructor, and SetCoordinates
        /// is not called here.
        /// </summary>
        public BaseText(IDrawingController ctrl, TextSerializer serializer) : base(ctrl, serializer)
        {
            MainText = new TextBlock
            {
                Foreground = serializer.StrokeBrush,
                FontSize = ThicknessToSize(serializer.StrokeThickness),
                Text = serializer.TextData,
            };

            RotationAngle = serializer.RotationAngle;

            CreateExtraObjects(out inputCursor, out TextShadow);

            _isRestored = true;
        }

        /// <summary>
        /// Because the constructors pass the readonly field itself as the out argument, the
        /// parameter aliases the field, so inputCursor is already set when its Cursor is added to
        /// ExtraShapes. GetExtraShapes and BeforeActivate later reach that cursor as
        /// ExtraShapes[0].
        /// </summary>
        private void CreateExtraObjects(out InputCursor cursor, out Path shadow)
        {
            cursor = new InputCursor(MainText);

            ExtraShapes.Add(inputCursor.Cursor);

            shadow = CreateShadowPath();
            shadow.Data = CreateShadowGeometry();

            // One RotateTransform instance is shared, so text and outline always rotate together
            // around their common top-left point.
            var rotate = new RotateTransform(RotationAngle);

            MainText.RenderTransform = rotate;
            shadow.RenderTransform = rotate;
        }

        /// <summary>
        /// The null checks cover calls made before MainText is assigned.
        /// </summary>
        public override Brush StrokeBrush => MainText != null ? MainText.Foreground : ctrl.StrokeBrush;
        public override int StrokeThickness
        {
            // Thickness is derived from font size, and the empty setter discards any write, so
            // font size stays the only source of truth.
            get => MainText != null ? (int)SizeToThickness(MainText.FontSize) : (int)(ctrl.StrokeThickness / ctrl.CurrentZoom);
            protected set { }
        }
        protected Size TextSize
        {
            get
            {
                // Measured again on every read, and SetCoordinates reads it several times per
                // call.
                var font = new FontInfo
                {
                    family = MainText.FontFamily,
                    style = MainText.FontStyle,
                    weight = MainText.FontWeight,
                    stretch = MainText.FontStretch,
                    size = MainText.FontSize,
                    foreground = MainText.Foreground,
                };

                return TextSizeCalculator.CalculateTextSize(MainText.Text, font);
            }
        }

        public override void Commit()
        {
            // Subscribed before OnMouseUp, so the controller's state check runs first on mouse up.
            MainText.MouseUp += ctrl.CheckCurrentState;
            MainText.MouseDown += OnMouseDown;

            MainText.MouseMove += OnMouseMove;
            MainText.MouseUp += OnMouseUp;
            MainText.MouseEnter += OnMouseEnter;
            MainText.MouseLeave += OnMouseLeave;

            inputCursor.Cursor.MouseEnter += OnMouseEnter;
            inputCursor.Cursor.MouseLeave += OnMouseLeave;
        }

        public override void RecalculateCoordinates(int offsetX, int offsetY, double scaleX, double scaleY)
        {
            // Fonts scale by the mean of both axes. For example, scaleX 2 and scaleY 1 give 1.5
            // times the size.
            MainText.FontSize *= (scaleX + scaleY) / 2;
            inputCursor.RecalculateSize();
            RecalculateTextShadow();
            base.RecalculateCoordinates(offsetX, offsetY, scaleX, scaleY);
        }

        public override void RotateLeft(Point origin)
        {
            // Only the top-left anchor moves around the origin; the text itself turns by the new
            // RotateTransform about that anchor.
            var point = RotationHelper.RotatePointLeft(new Point(Left, Top), origin);

            Left = point.X;
            Top = point.Y;
            RotationAngle -= 90;

            var rotate = new RotateTransform(RotationAngle);

            MainText.RenderTransform = rotate;
            TextShadow.RenderTransform = rotate;

            base.RotateLeft(origin);
        }

        public override void RotateRight(Point origin)
        {
            var point = RotationHelper.RotatePointRight(new Point(Left, Top), origin);

            Left = point.X;
            Top = point.Y;
            RotationAngle += 90;

            var rotate = new RotateTransform(RotationAngle);

            MainText.RenderTransform = rotate;
            TextShadow.RenderTransform = rotate;

            base.RotateRight(origin);
        }

        protected override void SelectAction(MouseEventArgs e)
        {
            // Editing starts only on a click without a drag on an already activated text, and only
            // at angle 0, because the cursor is placed from an unrotated position inside MainText.
            if (IsActivated && !HasMoved && RotationAngle == 0)
            {
                IsEditMode = true;
                inputCursor.SetPosition(e.GetPosition(MainText));
            }
            SetCoordinates();
        }

        public override void SetStrokeThickness(int thickness)
        {
            // Thickness is divided by zoom, so the same toolbar value gives the same on-screen
            // size at any zoom.
            MainText.FontSize = ThicknessToSize(thickness / ctrl.CurrentZoom);
            TextShadow.StrokeThickness = MainText.FontSize / 7;
            TextShadow.Data = CreateShadowGeometry();
            SetCoordinates();
        }

        public override void SetStrokeBrush(Brush brush)
        {
            MainText.Foreground = brush;
        }

        public override IEnumerable<UIElement> GetMainShapes()
        {
            // The outline is yielded before the text so that it sits underneath it.
            if (ShadowEnabled)
            {
                yield return TextShadow;
            }
            yield return MainText;
        }

        public override IEnumerable<UIElement> GetAllMainShapes()
        {
            yield return TextShadow;
            yield return MainText;
        }

        public override IEnumerable<UIElement> GetExtraShapes()
        {
            // The selection border shows only once the text has characters and the first edit is
            // over; the cursor shows only while editing.
            if (MainText.Text.Length > 0 && !FirstEdit)
            {
                foreach (var shape in border.GetShapes())
                {
                    yield return shape;
                }
            }

            if (IsEditMode)
            {
                yield return ExtraShapes[0];
            }
        }

        public override void Expand(Point pos) { }

        public override void BeforeActivate()
        {
            base.BeforeActivate();
            // Hides the cursor until edit mode starts blinking it again.
            ExtraShapes[0].Visibility = Visibility.Hidden;
        }

        public override void BeforeDeactivate()
        {
            base.BeforeDeactivate();
            // Leaving edit mode stops the blink loop, hides the cursor and finishes moving before
            // the draft is closed.
            IsEditMode = false;
            ctrl.FinishDraft();
        }

        public override bool HandleKeyPress(KeyEventArgs e)
        {
            if (!IsEditMode)
            {
                return false;
            }

            var oldValue = TextData;

            try
            {
                switch (e.Key)
                {
                    case Key.Left:
                        inputCursor.MoveLeft();
                        return true;
                    case Key.Right:
                        inputCursor.MoveRight();
                        return true;
                    case Key.Up:
                        inputCursor.MoveUp();
                        return true;
                    case Key.Down:
                        inputCursor.MoveDown();
                        return true;
                    case Key.Back:
                        inputCursor.RemoveBefore();
                        return true;
                    case Key.Delete:
                        inputCursor.RemoveAfter();
                        return true;
                    case Key.Escape:
                        // Escape during the first edit deletes the new, unconfirmed text;
                        // otherwise it only deselects.
                        if (FirstEdit)
                        {
                            ctrl.RemoveActiveEntity();
                        }
                        else
                        {
                            ctrl.ClearSelection();
                        }
                        return true;
                    default:
                        // Returns false for keys that map to no character, so the caller can
                        // handle them.
                        var charfromKey = UserInput.GetCharFromKey(e.Key);
                        if (!string.IsNullOrEmpty(charfromKey))
                        {
                            inputCursor.InsertChar(charfromKey);
                            return true;
                        }
                        return false;
                }
            }
            finally
            {
                // Runs on every path out of the switch. The outline geometry and draft are rebuilt
                // only when the text actually changed, not on cursor moves.
                SetCoordinates();
                if (oldValue != TextData)
                {
                    ctrl.UpdateDraft();
                    TextShadow.Data = CreateShadowGeometry();
                }
            }
        }

        protected override void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // While editing, the I-beam stays and the base hover handling is skipped.
            if (IsEditMode)
            {
                ctrl.SetCursor(Cursors.IBeam);
                return;
            }

            base.OnMouseEnter(sender, e);
        }

        protected override Size SetCoordinates()
        {
            Canvas.SetLeft(MainText, Left);
            Canvas.SetTop(MainText, Top);

            Canvas.SetLeft(TextShadow, Left);
            Canvas.SetTop(TextShadow, Top);

            inputCursor.SetCoordinates(Left, Top);

            double left, top, width, height;

            // The rotation turns the text clockwise about its top-left point. At 90 it extends
            // left by its height, at -90 up by its width, and at ±180 both left and up.
            switch (RotationAngle)
            {
                case 90:
                    left = Left - TextSize.Height;
                    top = Top;
                    width = TextSize.Height;
                    height = TextSize.Width;
                    break;
                case -90:
                    left = Left;
                    top = Top - TextSize.Width;
                    width = TextSize.Height;
                    height = TextSize.Width;
                    break;
                case 0:
                    left = Left;
                    top = Top;
                    width = TextSize.Width;
                    height = TextSize.Height;
                    break;
                default:
                    left = Left - TextSize.Width;
                    top = Top - TextSize.Height;
                    width = TextSize.Width;
                    height = TextSize.Height;
                    break;
            }

            // The border is padded 3 units on each side and rounded up. For example, 40.2 × 15
            // gives 47 × 21 at (left - 3, top - 3).
            if (MainText.Text.Length > 0)
            {
                var size = new Size
                {
                    Width = Math.Ceiling(width + 6),
                    Height = Math.Ceiling(height + 6),
                };

                border.SetCoordinates(new Point(left - 3, top - 3), size, ctrl.CurrentZoom);
            }

            BoundingRect = new System.Windows.Rect(new Point(left, top), TextSize);

            return TextSize;
        }

        protected double ThicknessToSize(double thickness)
        {
            // Linear map between thickness and font size. For example, thickness 4 gives 15, and
            // (15 - 1) / 3.5 gives back 4.
            return thickness * 3.5 + 1;
        }

        protected double SizeToThickness(double size)
        {
            return (size - 1) / 3.5;
        }

        protected void BlinkCursor()
        {
            // A background thread polls IsEditMode every 400 ms and posts each visibility toggle
            // to the UI dispatcher, so the loop ends within one interval after edit mode is turned
            // off.
            new Thread(() =>
            {
                while (IsEditMode)
                {
                    Application.Current?.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        inputCursor.ToggleVisibility();
                    }));

                    Thread.Sleep(400);
                }
            })
            { IsBackground = true }.Start();
        }

        private Geometry CreateShadowGeometry()
        {
            // Builds the glyph outline at (0,0) with MainText's typeface, size and DPI, so it
            // overlays the text exactly when both share Left/Top.
            var formattedText = new FormattedText(
                TextData,
                Thread.CurrentThread.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(MainText.FontFamily, MainText.FontStyle, MainText.FontWeight, MainText.FontStretch),
                MainText.FontSize,
                Brushes.Transparent,
                VisualTreeHelper.GetDpi(MainText).PixelsPerDip
            );

            return formattedText.BuildGeometry(new Point());
        }

        private Path CreateShadowPath()
        {
            var effect = new System.Windows.Media.Effects.DropShadowEffect
            {
                ShadowDepth = 2,
                BlurRadius = 2,
                Direction = -90,
                Opacity = .25,
                Color = Colors.Black
            };

            // A white fill and stroke widen the glyphs into a halo; font size / 7 gives stroke 2
            // at size 14.
            return new Path
            {
                Fill = Brushes.White,
                Stroke = Brushes.White,
                StrokeThickness = MainText.FontSize / 7,
                Effect = effect
            };
        }

        private void RecalculateTextShadow()
        {
            if (TextShadow != null)
            {
                TextShadow.Data = CreateShadowGeometry();
                TextShadow.StrokeThickness = MainText.FontSize / 7;

                if (TextShadow.Effect is System.Windows.Media.Effects.DropShadowEffect effect)
                {
                    // Resets depth and blur to their creation values after a rescale.
                    effect.ShadowDepth = 2;
                    effect.BlurRadius = 2;
                }
            }
        }
    }
}
