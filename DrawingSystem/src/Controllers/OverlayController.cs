/*
 * Runs an entity, such as the crop or scale tool, on a separate overlay canvas that swallows mouse
 * input while active. Show places the entity's shapes on the overlay and Hide removes everything;
 * in between, moves and releases on the overlay or its parent go to that entity and are marked
 * handled.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DrawingSystem.Entities;

namespace DrawingSystem.Controllers
{
    internal class OverlayController
    {
        public bool IsActive { get; private set; } = false;        
        private readonly Canvas overlay;
        private IDrawingEntity ActiveEntity;

        public OverlayController(Canvas overlay)
        {
            this.overlay = overlay;
            // The parent's handlers keep a drag alive once the pointer leaves the overlay; the
            // parent is read only here, so an overlay without a parent yet gets only its own
            // handlers.
            if (overlay.Parent is UIElement parent)
            {
                parent.MouseMove += OverlayMouseMove;
                parent.MouseUp += OverlayMouseUp;
            }
            this.overlay.MouseDown += OverlayMouseDown;
            this.overlay.MouseMove += OverlayMouseMove;
            this.overlay.MouseUp += OverlayMouseUp;
        }

        public void Show(IDrawingEntity entity)
        {
            ActiveEntity = entity;
            foreach(var el in entity.GetMainShapes().Concat(entity.GetExtraShapes()))
            {
                overlay.Children.Add(el);
            }
            ActiveEntity.Commit();
            // A barely visible brush makes the whole overlay hit-testable, so input anywhere on it
            // is caught, which a null background would not do.
            overlay.Background = new SolidColorBrush { Color = Colors.Black, Opacity = 0.01 };
            IsActive = true;
        }

        public void Hide()
        {
            overlay.Children.Clear();
            overlay.Background = null;
            ActiveEntity = null;
            IsActive = false;
        }

        public void SetCursor(Cursor cursor)
        {
            overlay.Cursor = cursor;
        }

        /// <summary>
        /// Only a Crop entity reacts; for any other entity the call does nothing.
        /// </summary>
        public void AdjustPosition(Point offset)
        {
            (ActiveEntity as Crop)?.AdjustPosition(offset);
        }

        #region OverlayEvents

        private void OverlayMouseDown(object sender, MouseEventArgs e)
        {
            // Mouse down is only swallowed; movement and release are passed to the entity.
            if (IsActive)
            {
                e.Handled = true;
            }
        }

        private void OverlayMouseMove(object sender, MouseEventArgs e)
        {
            if (IsActive)
            {
                e.Handled = true;
                if (ActiveEntity != null)
                {
                    ActiveEntity.MouseMove(e);
                }
            }
        }

        private void OverlayMouseUp(object sender, MouseEventArgs e)
        {
            if (IsActive)
            {
                e.Handled = true;
                if (ActiveEntity != null)
                {
                    ActiveEntity.ResetMouseMode();
                }
            }
        }

        #endregion
        
        public bool IsCropMode()
        {
            return ActiveEntity is Crop;
        }

        public bool IsScaleMode()
        {
            return ActiveEntity is Scale;
        }
    }
}
