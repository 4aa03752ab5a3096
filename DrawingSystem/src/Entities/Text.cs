/*
 * A text entity built on BaseText that keeps its own Left and Top position, updates it on move and
 * rescale, and applies it through SetCoordinates. Commit puts the entity into edit mode and
 * activates it through the controller unless the restored flag is set, in which case it only
 * clears that flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrawingSystem.History.Serializers;

namespace DrawingSystem.Entities
{
    public class Text : BaseText
    {
        public Text(IDrawingController ctrl, Point pos) : base(ctrl, pos)
        {

        }

        public Text(IDrawingController ctrl, TextSerializer serializer) : base(ctrl, serializer)
        {
        }

        public override bool AddImmediate => true;

        public override void RecalculateCoordinates(int offsetX, int offsetY, double scaleX, double scaleY)
        {
            // Left and Top are scaled before the base call, so Left 100 with scaleX 1.5 becomes
            // 150; offsets are left to the base method.
            Left *= scaleX;
            Top *= scaleY;
            base.RecalculateCoordinates(offsetX, offsetY, scaleX, scaleY);
        }

        protected override void ApplyShadow()
        {
            var elements = new List<UIElement> { MainText, TextShadow };
            ctrl.RefreshEntity(this, elements.Concat(ExtraShapes));
        }
        
        public override void Commit()
        {
            base.Commit();

            // The flag suppresses edit mode for one Commit only, then is cleared.
            if (_isRestored)
            {
                _isRestored = false;
            }
            else
            {
                IsEditMode = true;
                ctrl.ActivateEntity(this);
            }
            
            SetCoordinates();
        }

        protected override void DoMove(double deltaX, double deltaY)
        {
            base.DoMove(deltaX, deltaY);
            Left += deltaX;
            Top += deltaY;
            SetCoordinates();
        }

        protected override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // HasMoved is reset on press and set on any move, so after release it separates a
            // click from a drag.
            HasMoved = false;
            base.OnMouseDown(sender, e);
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            HasMoved = true;
            base.OnMouseMove(sender, e);
        }

        protected override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            ctrl.RefreshEntity(this, GetAllExtraShapes());
        }

        public override IEntitySerializer Serialize()
        {
            return new TextSerializer(this);
        }
    }
}
