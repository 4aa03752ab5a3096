/*
 * Combines an arrow with an editable text label anchored at the arrow's start point. Layout,
 * stroke, shadow, rotation and rescale calls go to both the embedded text and the arrow base. Each
 * time the arrow is laid out, the text is placed on the side of the start point facing away from
 * the end. The text's shapes reach the canvas only after Commit has run. Mouse events raised on
 * the text are passed to the entity's own mouse handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using DrawingSystem.Element;
using DrawingSystem.Utils;
using DrawingSystem.History.Serializers;

namespace DrawingSystem.Entities
{
    public class ArrowWithText : Arrow, ITextContainer
    {
        private readonly EmbeddedText txt;

        /// <summary>
        /// False until Commit runs or the entity is built from a serializer; until then
        /// GetMainShapes and GetExtraShapes leave the text's shapes out.
        /// </summary>
        private bool committed;

        public string TextData => txt.TextData;

        public int RotationAngle => txt.RotationAngle;

        public override bool HasDraft => true;

        #region coordinates adjustments
        private const double PI = Math.PI;
        private const double PI_N = -Math.PI;
        /// <summary>
        /// These bound four 90-degree sectors of Math.Atan2's range of -π to π, which
        /// SetCoordinates uses to pick the side for the text.
        /// </summary>
        private const double PI_4 = Math.PI / 4;
        private const double PI_4_N = -Math.PI / 4;
        private const double PI_34 = Math.PI * 3 / 4;
        private const double PI_34_N = -Math.PI * 3 / 4;
        #endregion

        protected override void ApplyShadow()
        {
            base.ApplyShadow();
            // The shadow change concerns the text as well, so the controller is asked to refresh
            // every main and extra shape of both the arrow and the text.
            RefreshEntityShapes();
        }

        #region constructors

        public ArrowWithText(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {
            txt = new EmbeddedText(ctrl, pos, this);
        }

        public ArrowWithText(IDrawingController ctrl, ArrowWithTextSerializer serializer) : base(ctrl, serializer)
        {
            // this.Start is read after the Arrow constructor has run, so the text is anchored at
            // the restored start point.
            txt = new EmbeddedText(ctrl, this.Start, this, serializer.TextData, serializer.RotationAngle);
            committed = true;
            RefreshEntityShapes();
        }
        #endregion

        private void RefreshEntityShapes()
        {
            ctrl.RefreshEntity(this, GetAllMainShapes().Concat(GetAllExtraShapes()));
        }

        #region base overrides

        public override void Commit()
        {
            base.Commit();
            txt.Commit();
            committed = true;

            // FirstEdit stays true until the first BeforeDeactivate, so a newly drawn arrow
            // becomes the active entity as soon as it is committed; a restored one has FirstEdit
            // false and is not activated here.
            if (FirstEdit)
            {
                ctrl.ActivateEntity(this);
            }
        }

        public override void BeforeActivate()
        {
            base.BeforeActivate();
            txt.BeforeActivate();
        }

        public override void BeforeDeactivate()
        {
            base.BeforeDeactivate();
            txt.BeforeDeactivate();
        }

        public override IEnumerable<UIElement> GetMainShapes()
        {
            return committed ? base.GetMainShapes().Concat(txt.GetMainShapes()) : base.GetMainShapes();
        }

        public override IEnumerable<UIElement> GetAllMainShapes()
        {
            return base.GetAllMainShapes().Concat(txt.GetAllMainShapes());
        }

        public override IEnumerable<UIElement> GetExtraShapes()
        {
            if (!committed) return base.GetExtraShapes();

            // During the first edit only the text's extra shapes are returned and the arrow's own
            // are left out; after that both sets are returned.
            return FirstEdit ? txt.GetExtraShapes() : base.GetExtraShapes().Concat(txt.GetExtraShapes());
        }

        public override IEnumerable<UIElement> GetAllExtraShapes()
        {
            return base.GetAllExtraShapes().Concat(txt.GetAllExtraShapes());
        }

        public override void RecalculateCoordinates(int offsetX, int offsetY, double scaleX, double scaleY)
        {
            txt.RecalculateCoordinates(offsetX, offsetY, scaleX, scaleY);
            base.RecalculateCoordinates(offsetX, offsetY, scaleX, scaleY);
        }

        public override void RotateLeft(Point origin)
        {
            // The text is rotated about its own top-left corner, not about origin; only the arrow
            // part is rotated about origin.
            Point pos = new Point(txt.Left, txt.Top);
            txt.RotateLeft(pos);
            base.RotateLeft(origin);
        }

        public override void RotateRight(Point origin)
        {
            Point pos = new Point(txt.Left, txt.Top);
            txt.RotateRight(pos);
            base.RotateRight(origin);
        }

        protected override Size SetCoordinates()
        {
            var res = base.SetCoordinates();
            var dx = End.X - Start.X;
            var dy = End.Y - Start.Y;
            // Atan2 gives the direction from Start to End, with Y growing downward on the canvas.
            // Start (0,0) and End (10,0) give 0, so the text goes left of Start. End (0,10) gives
            // π/2, so it goes on top. Start equal to End gives 0 and also picks the left side.
            var angle = Math.Atan2(dy, dx);

            if (PI_4_N < angle && angle <= PI_4)
            {
                txt.PutLeft(Start);
            }
            else if (PI_4 < angle && angle <= PI_34)
            {
                txt.PutTop(Start);
            }
            else if (PI_34 < angle && angle <= PI || PI_N <= angle && angle <= PI_34_N)
            {
                txt.PutRight(Start);
            }
            else if (PI_34_N < angle && angle <= PI_4_N)
            {
                txt.PutBottom(Start);
            }

            return res;
        }

        public override bool HandleKeyPress(KeyEventArgs e)
        {
            try
            {
                // The finally block re-runs SetCoordinates after every key, whether handled or not
                // and even if the text throws, so the label is placed again after its content may
                // have changed.
                return txt.HandleKeyPress(e);
            }
            finally
            {
                SetCoordinates();
            }
        }

        public override void SetStrokeBrush(Brush brush)
        {
            txt.SetStrokeBrush(brush);
            base.SetStrokeBrush(brush);
        }

        public override void SetStrokeThickness(int thickness)
        {
            txt.SetStrokeThickness(thickness);
            base.SetStrokeThickness(thickness);
        }

        public override void SetStrokeShadow(bool shadowEnabled)
        {
            txt.SetStrokeShadow(shadowEnabled);
            base.SetStrokeShadow(shadowEnabled);
        }

        public void TextMouseDown(MouseEventArgs e)
        {
            // The text's events are raised with this entity as sender, so pressing on the label
            // goes through the same activation and drag handling as pressing on the arrow.
            OnMouseDown(this, e);
        }

        public void TextMouseUp(MouseEventArgs e)
        {
            OnMouseUp(this, e);
        }

        public void TextMouseMove(MouseEventArgs e)
        {
            OnMouseMove(this, e);
        }

        public override IEntitySerializer Serialize()
        {
            return new ArrowWithTextSerializer(this);
        }
        #endregion
    }
}
