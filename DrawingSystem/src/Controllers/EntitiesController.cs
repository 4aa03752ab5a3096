/*
 * Keeps the list of drawing entities and tracks which one is selected (ActiveEntity) and which one
 * is being drawn by a drag (NewEntity), turning tool clicks, mouse and key input into entity
 * changes. Most methods return the UIElements the caller must add to or remove from the canvas
 * rather than touching the canvas themselves. A drawing stroke runs CreateNewEntity, then
 * HandleMouseMove, which grows the entity and stores it on the first move, then HandleMouseUp,
 * which commits it. The crop cover is held in cropCover as well as in the list, and in video mode
 * each newly saved entity raises EntityRemoved two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Timers;

using DrawingSystem.Entities;

namespace DrawingSystem.Controllers
{
    internal delegate void ActiveEntityChangedHandler();

    internal class EntitiesController : IEntitiesProvider
    {
        public event ActiveEntityChangedHandler ActiveEntityChanged;
        public event EntityRemoved EntityRemoved;

        public IDrawingEntity ActiveEntity
        {
            get => activeEntity;
            // The event fires only for a non-null value, so clearing the selection through this
            // setter raises nothing.
            private set
            {
                activeEntity = value;
                if(activeEntity != null)
                {
                    ActiveEntityChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// True when the selected entity has a draft; with nothing selected it falls back to the
        /// entity being drawn, and is false if neither exists.
        /// </summary>
        public bool HasDraft => ActiveEntity != null ? ActiveEntity.HasDraft : NewEntity != null && NewEntity.HasDraft;

        public bool VideoMode
        {
            get => _videoMode;
            set
            {
                _videoMode = value;
            }
        }

        /// <summary>
        /// The entity being drawn by the current drag; set by CreateNewEntity for tools that are
        /// not added immediately, and reset to null on mouse up or Clear.
        /// </summary>
        private IDrawingEntity NewEntity { get; set; }

        public IEnumerable<IDrawingEntity> Entities => entities;

        public IEnumerable<IDrawingEntity> SerializableEntities => entities.Where(el => el.IsSerialisable);

        public EntityType ActiveTool { get; set; } = EntityType.ARROW;

        /// <summary>
        /// Draw-order list; an entity appears here once SaveEntity has run and leaves through
        /// RemoveActiveEntity, RemoveEntity or Clear.
        /// </summary>
        private readonly List<IDrawingEntity> entities = new List<IDrawingEntity>();

        private bool _videoMode = false;
        private readonly EntitiesFactory factory;

        private IDrawingEntity activeEntity;
        /// <summary>
        /// The crop cover, held both here and in entities; AddCompletedEntity records any CropCover
        /// passed to it.
        /// </summary>
        private CropCover cropCover;

        public EntitiesController(EntitiesFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Returns no shapes, so UIElements already on the canvas are not handed back for removal.
        /// </summary>
        public void Clear()
        {
            ActiveEntity = null;
            NewEntity = null;
            cropCover = null;
            entities.Clear();
        }

        public IEnumerable<UIElement> CreateNewEntity(Point pos, Action clearSelection)
        {
            // The previous selection is read before clearSelection runs so the check below sees it
            // as it was. An AddImmediate entity is added at once only if nothing was selected, so
            // a click that deselects does not also place one; other tools become NewEntity and are
            // stored on the first mouse move.
            var prevEntity = ActiveEntity;
            clearSelection();
            var entity = factory.CreateEntity(ActiveTool, pos);
            if (entity.AddImmediate)
            {
                if (prevEntity == null)
                {
                    return AddCompletedEntity(entity);
                }
            }
            else
            {
                NewEntity = entity;
            }
            return Enumerable.Empty<UIElement>();
        }

        public IEnumerable<UIElement> SaveEntity(IDrawingEntity entity)
        {
            // An entity already in the list returns no shapes, which is how repeated
            // HandleMouseMove calls yield its shapes only on the first move.
            if (!entities.Contains(entity))
            {
                if (_videoMode)
                {
                    // A 2000 ms timer that stops itself in its handler fires once; Elapsed runs on
                    // a thread-pool thread, so EntityRemoved is raised through the UI dispatcher.
                    var aTimer = new System.Timers.Timer(2000);
                    aTimer.Elapsed += (e, t) =>
                    {
                        aTimer.Stop();
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            EntityRemoved?.Invoke(entity);
                        }));
                    };
                    aTimer.Enabled = true;
                }
                entities.Add(entity);
                return entity.GetMainShapes();
            }
            return Enumerable.Empty<UIElement>();
        }

        public IEnumerable<UIElement> AddCompletedEntity(IDrawingEntity entity)
        {
            // Remembering the cover lets CropCoverExists, AdjustCropCover and GetCropCoverShapes
            // find it.
            if (entity is CropCover c)
            {
                cropCover = c;
            }
            var shapes = SaveEntity(entity);
            // Shapes are taken before Commit; an entity already in the list is still committed but
            // returns no shapes.
            entity.Commit();
            return shapes;
        }

        public IEnumerable<UIElement> AddFloatingImage(BitmapSource source, Size areaSize, bool center)
        {
            // Centres horizontally; without center the top edge sits at the area's bottom edge.
            // Example: area 800x600 and image 200x100 give x 300 and y 600, or y 250 when centred.
            var x = (areaSize.Width - source.Width) / 2;
            var y = areaSize.Height;
            if (center)
            {
                y = (areaSize.Height - source.Height) / 2;
            }

            return AddFloatingImage(source, areaSize, new Point(x, y));
        }

        private IEnumerable<UIElement> AddFloatingImage(BitmapSource source, Size areaSize, Point pos)
        {
            // If the factory does not return a FloatingImage for IMAGE, nothing is added and an
            // empty sequence is returned.
            var entity = factory.CreateEntity(EntityType.IMAGE, pos) as FloatingImage;
            if (entity != null)
            {
                entity.SetSource(source);
                return AddCompletedEntity(entity);
            }
            return Enumerable.Empty<UIElement>();
        }

        public bool IsEntityActivated(IDrawingEntity entity)
        {
            return ActiveEntity != null && entity == ActiveEntity;
        }

        public IEnumerable<UIElement> ActivateEntity(IDrawingEntity entity)
        {
            // Re-activating the entity that is already active returns nothing; otherwise the
            // previous selection is deactivated before BeforeActivate runs on the new one.
            if (ActiveEntity != entity)
            {
                ClearSelection();

                entity.BeforeActivate();
                ActiveEntity = entity;
                // Background entities return only their extra shapes; others return main plus
                // extra shapes.
                if (ActiveEntity.IsBackground)
                {
                    return entity.GetExtraShapes();
                }
                return entity.GetMainShapes().Concat(entity.GetExtraShapes());
            }
            return Enumerable.Empty<UIElement>();
        }

        /// <summary>
        /// BeforeDeactivate runs while ActiveEntity is still set, and the extra shapes are
        /// collected before it is cleared so the caller can remove them.
        /// </summary>
        public IEnumerable<UIElement> ClearSelection()
        {
            if (ActiveEntity != null)
            {
                ActiveEntity.BeforeDeactivate();
                var shapes = ActiveEntity.GetAllExtraShapes();
                ActiveEntity = null;
                return shapes;
            }
            return Enumerable.Empty<UIElement>();
        }

        public IEnumerable<UIElement> RemoveActiveEntity()
        {
            if (ActiveEntity != null)
            {
                // Main shapes are read before removal, and ClearSelection then adds the extra
                // shapes, so the caller gets everything to take off the canvas.
                var shapes = ActiveEntity.GetMainShapes();
                entities.Remove(ActiveEntity);
                return shapes.Concat(ClearSelection());
            }
            return Enumerable.Empty<UIElement>();
        }

        public IEnumerable<UIElement> RemoveEntity(IDrawingEntity entity)
        {
            // Works for any entity, not only the active one, yet ClearSelection still deselects
            // whatever is active and appends its extra shapes. An entity not in the list still
            // returns its main shapes.
            if (entity != null)
            {
                var shapes = entity.GetMainShapes();
                entities.Remove(entity);
                return shapes.Concat(ClearSelection());
            }
            return Enumerable.Empty<UIElement>();
        }

        public void RecalculateCoordinates(double x, double y, double scaleX, double scaleY)
        {
            // The casts truncate toward zero, so 3.7 becomes 3 and -2.5 becomes -2; scales pass
            // through unchanged.
            RecalculateCoordinates((int)x, (int)y, scaleX, scaleY);
        }

        public void RecalculateCoordinates(int x, int y, double scaleX, double scaleY)
        {
            foreach (var el in entities)
            {
                el.RecalculateCoordinates(x, y, scaleX, scaleY);
            }
        }

        public IEnumerable<UIElement> HandleMouseMove(Point pos, MouseEventArgs e)
        {
            // when new entity has been created, handle all mouse events
            if (NewEntity != null)
            {
                // Each move grows the new entity; SaveEntity stores it and returns its shapes only
                // on the first move, so a click with no movement never adds it.
                NewEntity.Expand(pos);
                return SaveEntity(NewEntity);
            }
            else if (ActiveEntity != null)
            {
                ActiveEntity.MouseMove(e);
            }
            return Enumerable.Empty<UIElement>();
        }

        public void HandleMouseUp()
        {
            // update coordinates for new entity and keep it in entities collection
            if (NewEntity != null)
            {
                // Only an entity stored by a mouse move is committed; a click without movement
                // drops NewEntity without adding it.
                if (entities.Contains(NewEntity))
                {
                    NewEntity.Commit();
                }
                NewEntity = null;
            }
            if (ActiveEntity != null)
            {
                ActiveEntity.ResetMouseMode();
            }
        }

        /// <summary>
        /// The entity being drawn gets keys first, then the active entity; with neither, the key is
        /// reported as unhandled.
        /// </summary>
        public bool HandleKeyPress(KeyEventArgs e)
        {
            // when new entity has been created, 
            // prevent deactivating it (e.g. by moving mouse ouside the drawing area)
            if (NewEntity != null)
                return NewEntity.HandleKeyPress(e);
            else
                return ActiveEntity != null && ActiveEntity.HandleKeyPress(e);
        }

        public bool HandleKeyRelease(KeyEventArgs e)
        {
            // when new entity has been created, 
            // prevent deactivating it (e.g. by moving mouse ouside the drawing area)
            if (NewEntity != null)
                return NewEntity.HandleKeyRelease(e);
            else
                return ActiveEntity != null && ActiveEntity.HandleKeyRelease(e);
        }

        public bool CropCoverExists() => cropCover != null;

        /// <summary>
        /// The first call creates, stores and commits the cover and returns its shapes; later calls
        /// only set its size, do not commit, and return null instead of an empty sequence.
        /// </summary>
        public IEnumerable<UIElement> AddCropCover(IDrawingController ctrl, Size size) 
        {
            if (cropCover == null)
            {
                cropCover = new CropCover(ctrl)
                {
                    AreaSize = size
                };
                return AddCompletedEntity(cropCover);
            }
            cropCover.AreaSize = size;
            return null; 
        }

        /// <summary>
        /// Unlike AddCropCover, resizing here also commits the cover; with no cover it does
        /// nothing.
        /// </summary>
        public void AdjustCropCover(Size size)
        {
            if (cropCover != null)
            {
                cropCover.AreaSize = size;
                cropCover.Commit();
            }
        }

        public IEnumerable<UIElement> GetCropCoverShapes()
        {
            if (cropCover != null)
            {
                return cropCover.GetMainShapes();
            }
            return Enumerable.Empty<UIElement>();
        }

        /// <summary>
        /// Every listed entity, the crop cover included, turns about the same origin.
        /// </summary>
        public void RotateLeft(Point origin)
        {
            foreach (var el in entities)
            {
                el.RotateLeft(origin);
            }
        }

        public void RotateRight(Point origin)
        {
            foreach (var el in entities)
            {
                el.RotateRight(origin);
            }
        }

        /// <summary>
        /// Union of the bounding rects of all entities except the crop cover and excludeEntity.
        /// Starting from infinities means that with no such entity left exceeds right and a
        /// zero-size Rect at 0,0 is returned. Example: (10,10,20,20) and (40,0,10,10) give
        /// (10,0,40,30).
        /// </summary>
        public System.Windows.Rect GetTotalRect(IDrawingEntity excludeEntity)
        {
            double left = double.PositiveInfinity;
            double top = double.PositiveInfinity;
            double right = double.NegativeInfinity;
            double bottom = double.NegativeInfinity;
            foreach (var el in entities.Where(el => !(el is CropCover) && el != excludeEntity))
            {
                var bounds = el.BoundingRect;
                left = Math.Min(left, bounds.Left);
                top = Math.Min(top, bounds.Top);
                right = Math.Max(right, bounds.Right);
                bottom = Math.Max(bottom, bounds.Bottom);
            }

            if (left > right || top > bottom)
            {
                return new System.Windows.Rect();
            }
            else
            {
                return new System.Windows.Rect(left, top, right - left, bottom - top);
            }
        }
    }
}
