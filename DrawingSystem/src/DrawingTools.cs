using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DrawingSystem.History;
using DrawingSystem.History.Serializers;
using DrawingSystem.Entities;
using DrawingSystem.Controllers;

namespace DrawingSystem
{
    public enum DrawingTools
    {
        /// <summary>
        /// Values start at 1, so a default-initialised field (0) matches no tool.
        /// </summary>
        ARROW = 1,
        RECT,
        LINE,
        CIRCLE,
        PENCIL,
        TEXT,
        TEXT_ARROW,
        BLUR,
        CROP,
        RESIZE
    }

    public delegate void ColorChangedHandler(Color color);
    public delegate void ThicknessChangedHandler(int thickness);
    public delegate void ShadowModeChangedHandler(bool state);
    public delegate void CanvasSizeChangedHandler();
    public delegate void DrawingScaledHandler();
    public delegate void DrawingCroppedHandler();
    public delegate void DrawingRemovedHandler();
    public delegate void EntityRemoved(IDrawingEntity entity);

    public interface IDrawingController
    {
        #region Properties

        EntityType ActiveTool { get; set; }
        IDrawingEntity ActiveEntity { get; }
        Brush StrokeBrush { get; set; }
        int StrokeThickness { get; set; }
        bool ShadowEnabled { get; set; }

        bool VideoMode { get; set; }

        Size AreaSize { get; }
        Size ParentSize { get; }
        double CurrentZoom { get; }
        double CanvasZoom { get; }

        double AspectRatio { get; }

        #endregion
        #region Events

        event ColorChangedHandler ColorChanged;
        event ThicknessChangedHandler ThicknessChanged;
        event ShadowModeChangedHandler ShadowModeChanged;
        event CanvasSizeChangedHandler CanvasSizeChanged;
        event DrawingScaledHandler DrawingScaled;
        event DrawingCroppedHandler DrawingCropped;

        #endregion

        Point GetPosition(MouseEventArgs e);

        Point GetPosition(UIElement element);

        void EntityHasMoved(IDrawingEntity entity, System.Windows.Rect rect);

        void ActivateEntity(IDrawingEntity entity);

        void RefreshEntity(IDrawingEntity entity, IEnumerable<UIElement> oldShapes);

        void SetCursor(Cursor cursor);

        void HandleKeyPress(KeyEventArgs e);

        void HandleKeyRelease(KeyEventArgs e);

        void CheckCurrentState(object sender, MouseEventArgs e);

        #region History

        void UpdateDraft();

        void FinishDraft();

        void UndoAction();

        void RedoAction();
        
        void ClearAll();

        void AddCompletedEntity(IDrawingEntity entity);

        #endregion
        #region Crop & Scale

        void EnterCropMode();
        void LeaveCropMode();

        void EnterScaleMode();
        void LeaveScaleMode();
        
        #endregion
        #region Image processing

        /// <summary>
        /// Method for initial image loading
        /// </summary>
        /// <param name="path">Path to image</param>
        void LoadImage(string path);

        /// <summary>
        /// Method for initial image loading
        /// </summary>
        /// <param name="source">Bitmap Image to load as BitmapSource</param>
        void LoadImage(BitmapSource source);

        /// <summary>
        /// Method for adding image to container/canvas
        /// </summary>
        /// <param name="path">Path to image</param>
        void AddImage(string path);

        /// <summary>
        /// Method for adding image to container/canvas
        /// </summary>
        /// <param name="image">Bitmap Image to add as BitmapSource</param>
        void AddImage(BitmapSource image);

        /// <summary>
        /// Method for moving current entity back to origin beginning of coordinates
        /// </summary>
        void AdjustPosition();

        /// <summary>
        /// Returns BitmapSource of current drawing container
        /// </summary>
        BitmapSource GetBitmapData();
        /// <summary>
        /// Returns BitmapSource of current drawing container, trimmed by current state
        /// <br/>Crops canvas to minimum rect which covers the whole image and all entities
        /// </summary>
        BitmapSource GetTrimmedBitmapData();

        /// <summary>
        /// Sets a cropping rect
        /// </summary>
        void CropImage(int x, int y, int width, int height);

        /// <summary>
        /// Sets the scale of canvas
        /// </summary>
        void ScaleImage(double width, double height, bool keepAR);

        /// <summary>
        /// Rotates image -90 deg and sets entities accordingly
        /// </summary>
        void RotateLeft();
        /// <summary>
        /// Rotates image +90 deg and sets entities accordingly
        /// </summary>
        void RotateRight();
        
        #endregion
        GlobalState GetState();

        void LoadState(GlobalState state);

        void UpdateDefaultZoom(double dpi);

        void ZoomImage(double delta);

        void ResetZoom(bool fullSize);

        void DeferredMouseDown(MouseEventArgs e);
        
        void RemoveActiveEntity();
        
        void ClearSelection();
    }

    /// <summary>
    /// The side values are read and written independently; this interface enforces no ordering
    /// between them.
    /// </summary>
    public interface IFourCorners
    {
        double Top { get; set; }
        double Left { get; set; }
        double Bottom { get; set; }
        double Right { get; set; }
    }

    /// <summary>
    /// An entity's shapes come in two sets: main shapes, drawn always, and extra shapes such as
    /// handles, shown only when selected. Commit makes the current geometry final.
    /// </summary>
    public interface IDrawingEntity
    {
        Brush StrokeBrush { get; }
        int StrokeThickness { get; }
        bool ShadowEnabled { get; }
        /// <summary>
        /// Immediate entities are finished on the click itself; the others are grown by mouse moves
        /// and committed on release.
        /// </summary>
        bool AddImmediate { get; }
        bool IsSerialisable { get; }
        bool IsBackground { get; }
        bool HasDraft { get; }

        System.Windows.Rect BoundingRect { get; }

        void Expand(Point pos);

        void SetStrokeBrush(Brush brush);

        void SetStrokeThickness(int thickness);

        void SetStrokeShadow(bool shadowEnabled);

        bool HandleKeyPress(KeyEventArgs e);

        bool HandleKeyRelease(KeyEventArgs e);

        IEnumerable<UIElement> GetMainShapes();

        IEnumerable<UIElement> GetAllMainShapes();

        IEnumerable<UIElement> GetExtraShapes();

        IEnumerable<UIElement> GetAllExtraShapes();

        void MouseMove(MouseEventArgs e);

        void Commit();

        void BeforeActivate();

        void BeforeDeactivate();

        void ResetMouseMode();

        IEntitySerializer Serialize();

        void RecalculateCoordinates(int offsetX, int offsetY, double scaleX, double scaleY);

        void RotateLeft(Point origin);

        void RotateRight(Point origin);
    }
}
