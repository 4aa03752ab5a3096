/*
 * Connects a WPF drawing canvas and an overlay canvas to a group of sub-controllers. Mouse input
 * from the canvas and its grandparent goes to the entities controller. The shapes it returns are
 * then added, removed or raised by the canvas controller. Image operations such as load, crop,
 * scale, rotate and canvas expansion go through the image controller. The offsets or ratios it
 * returns are applied to entity coordinates, and then the position is adjusted and the state is
 * checked for history. Crop and scale modes show an overlay whose setup waits on the dispatcher at
 * Render priority, and style setters are ignored while the active entity's style is being sent to
 * listeners.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrawingSystem.Entities;
using DrawingSystem.History;
using DrawingSystem.Utils;

namespace DrawingSystem.Controllers
{
	public class DrawingControllerFacade : IDrawingController
	{
		private readonly CanvasController canvasCtrl;
		private readonly ImageController imageCtrl;
		private readonly OverlayController overlayCtrl;
		private readonly StateController stateCtrl;
		private readonly EntitiesController entitiesCtrl;
		private readonly HistoryController history;
		/// <summary>
		/// Set by EntityHasMoved and read by the next ClearSelection, which then skips raising the
		/// crop cover shapes once and resets the flag.
		/// </summary>
		private bool entityHasMoved;
		/// <summary>
		/// True only inside ActiveEntityChanged, so a handler of ColorChanged, ThicknessChanged or
		/// ShadowModeChanged that writes a value back through the style setters changes nothing.
		/// </summary>
		private bool freezeState;

		public IDrawingEntity ActiveEntity => entitiesCtrl.ActiveEntity;

		public bool VideoMode
		{
			// Reads as false while entitiesCtrl is still null, which can only be before the
			// constructor assigns it.
			get => entitiesCtrl?.VideoMode ?? false;
			set => entitiesCtrl.VideoMode = value;
		}

		public event DrawingRemovedHandler DrawingRemoved;
		public event DrawingScaledHandler DrawingScaled;
		public event DrawingCroppedHandler DrawingCropped;

		public Size AreaSize => canvasCtrl.AreaSize;
		public Size ParentSize => canvasCtrl.ParentSize;
		public double CurrentZoom => canvasCtrl.CurrentZoom;
		public double AspectRatio => canvasCtrl.AspectRatio;

		/// <summary>
		/// While the crop or scale overlay is shown, this reports 1.0 instead of the canvas
		/// controller's zoom.
		/// </summary>
		public double CanvasZoom => (overlayCtrl.IsCropMode() || overlayCtrl.IsScaleMode()) ? 1.0 : CurrentZoom;

		public Brush StrokeBrush
		{
			get => stateCtrl.StrokeBrush;
			set
			{
				if (!freezeState)
				{
					stateCtrl.StrokeBrush = value;
				}
			}
		}

		public int StrokeThickness
		{
			get => stateCtrl.StrokeThickness;
			set
			{
				if (!freezeState)
				{
					stateCtrl.StrokeThickness = value;
				}
			}
		}

		public bool ShadowEnabled
		{
			get => stateCtrl.ShadowEnabled;
			set
			{
				if (!freezeState)
				{
					stateCtrl.ShadowEnabled = value;
				}
			}
		}

		public EntityType ActiveTool
		{
			get => entitiesCtrl.ActiveTool;
			set => entitiesCtrl.ActiveTool = value;
		}

		public event ColorChangedHandler ColorChanged;
		public event ThicknessChangedHandler ThicknessChanged;
		public event ShadowModeChangedHandler ShadowModeChanged;
		public event CanvasSizeChangedHandler CanvasSizeChanged;

		public DrawingControllerFacade(Canvas canvas, Canvas overlay)
		{
			canvas.MouseDown += CanvasMouseDown;
			canvas.MouseMove += CanvasMouseMove;
			canvas.MouseUp += CanvasMouseUp;
			// MouseUp has two handlers in subscription order, so CanvasMouseUp finishes the
			// gesture before CheckCurrentState records a draft or history state.
			canvas.MouseUp += CheckCurrentState;

			// Move and up events are also hooked on the grandparent, so a drag can continue and
			// end outside the canvas. Mouse down is not hooked there, so new entities start only
			// on the canvas.
			if (canvas.Parent is FrameworkElement parent)
			{
				if (parent.Parent is UIElement grandParent)
				{
					grandParent.MouseMove += CanvasMouseMove;
					grandParent.MouseUp += CanvasMouseUp;
					grandParent.MouseUp += CheckCurrentState;
				}
			}

			// Order matters: each controller is built from the one before it (state from entities,
			// canvas from state, image from canvas). The factory and history receive this facade
			// so they can call back into it.
			var entitiesFactory = new EntitiesFactory(this);
			this.entitiesCtrl = new EntitiesController(entitiesFactory);
			this.stateCtrl = new StateController(entitiesCtrl);
			this.canvasCtrl = new CanvasController(canvas, stateCtrl);
			this.imageCtrl = new ImageController(canvasCtrl);
			this.overlayCtrl = new OverlayController(overlay);
			this.history = new HistoryController(this);

			entitiesCtrl.ActiveEntityChanged += ActiveEntityChanged;
			entitiesCtrl.EntityRemoved += EntityRemoved;
			stateCtrl.StateChanged += StateChanged;

			canvas.SizeChanged += AfterSizeChanged;
		}

		private void EntityRemoved(IDrawingEntity entity)
		{
			// RemoveEntity returns the entity's shapes, and RemoveShapes then also runs the state
			// check and raises DrawingRemoved.
			RemoveShapes(entitiesCtrl.RemoveEntity(entity));
		}

		private void AfterSizeChanged(object sender, SizeChangedEventArgs e)
		{
			CanvasSizeChanged?.Invoke();
		}

		public Point GetPosition(MouseEventArgs e)
		{
			return canvasCtrl.GetPosition(e);
		}

		public Point GetPosition(UIElement element)
		{
			return canvasCtrl.GetPosition(element);
		}

		public void SetCursor(Cursor cursor)
		{
			canvasCtrl.SetCursor(cursor);
			overlayCtrl.SetCursor(cursor);
		}

		public void ClearAll()
		{
			canvasCtrl.Clear();
			entitiesCtrl.Clear();
		}

		public void ActivateEntity(IDrawingEntity entity)
		{
			// Activating the entity that is already active does nothing. Otherwise the previous
			// selection is cleared first, then the new entity's shapes are raised to the top.
			bool alreadyActivated = entitiesCtrl.IsEntityActivated(entity);
			if (!alreadyActivated)
			{
				ClearSelection();
				var shapesToMove = entitiesCtrl.ActivateEntity(entity);
				canvasCtrl.MoveShapesToTop(shapesToMove);
			}
		}

		public void ClearSelection()
		{
			var shapesToRemove = entitiesCtrl.ClearSelection();
			canvasCtrl.RemoveShapes(shapesToRemove);

			// Unless an entity has just moved, the crop cover is kept above everything else. The
			// flag is cleared in either case, so only one ClearSelection is affected.
			if (!entityHasMoved)
			{
				var shapesToMove = entitiesCtrl.GetCropCoverShapes();
				canvasCtrl.MoveShapesToTop(shapesToMove);
			}

			entityHasMoved = false;
		}

		public void AddCompletedEntity(IDrawingEntity entity)
		{
			var shapes = entitiesCtrl.AddCompletedEntity(entity);
			canvasCtrl.AddShapes(shapes);
		}

		public void RemoveActiveEntity()
		{
			var shapesToRemove = entitiesCtrl.RemoveActiveEntity();
			canvasCtrl.RemoveShapes(shapesToRemove);
			// Recomputes the canvas extent with no moved entity and an empty rect. In video mode
			// RecalculateSize returns early and the canvas keeps its size.
			RecalculateSize(null, default);
			CheckCurrentState();
		}

		public void RemoveShapes(IEnumerable<UIElement> shapes)
		{
			canvasCtrl.RemoveShapes(shapes);
			CheckCurrentState();
			DrawingRemoved?.Invoke();
		}

		public void RefreshEntity(IDrawingEntity entity, IEnumerable<UIElement> oldShapes)
		{
			// The old shapes must be removed before the new main shapes are added. Extra shapes
			// are added only for the activated entity.
			canvasCtrl.RemoveShapes(oldShapes);
			canvasCtrl.AddShapes(entity.GetMainShapes());
			if (entitiesCtrl.IsEntityActivated(entity))
			{
				canvasCtrl.AddShapes(entity.GetExtraShapes());
			}
		}

		private void ActiveEntityChanged()
		{
			freezeState = true;
			stateCtrl.UpdateState();
			// ColorChanged is raised only for a SolidColorBrush; any other brush type raises no
			// color event.
			if (StrokeBrush is SolidColorBrush solidBrush)
			{
				ColorChanged?.Invoke(solidBrush.Color);
			}
			ThicknessChanged?.Invoke(StrokeThickness);
			ShadowModeChanged?.Invoke(ShadowEnabled);
			freezeState = false;
		}

		private void StateChanged(IEnumerable<IDrawingEntity> entities, bool hasDraft)
		{
			history.StateChanged(entities, hasDraft);
		}

		public void UpdateDraft()
		{
			history.DraftChanged(entitiesCtrl.Entities);
		}

		public void FinishDraft()
		{
			history.DraftEditFinished();
		}

		public void UndoAction()
		{
			history.Undo();
		}

		public void RedoAction()
		{
			history.Redo();
		}

		public void DeferredMouseDown(MouseEventArgs e)
		{
			if (e != null)
			{
				// Replays a stored mouse-down with a null sender, so no element captures the
				// mouse.
				CanvasMouseDown(null, e);
			}
		}

		private void CanvasMouseDown(object sender, MouseEventArgs e)
		{
			if (sender is UIElement element)
			{
				// Capturing the mouse keeps move and up events coming during a drag, even outside
				// the element's bounds.
				element.CaptureMouse();
			}
			e.Handled = true;
			// ClearSelection is passed as a callback for the entities controller to use when it
			// creates an entity.
			var shapes = entitiesCtrl.CreateNewEntity(GetPosition(e), ClearSelection);
			canvasCtrl.AddShapes(shapes);
		}

		private void CanvasMouseMove(object sender, MouseEventArgs e)
		{
			e.Handled = true;
			var shapes = entitiesCtrl.HandleMouseMove(GetPosition(e), e);
			canvasCtrl.AddShapes(shapes);
		}

		private void CanvasMouseUp(object sender, MouseEventArgs e)
		{
			entitiesCtrl.HandleMouseUp();
			if (sender is UIElement element)
			{
				// Releases the capture taken in CanvasMouseDown. A null or non-element sender
				// releases nothing.
				element.ReleaseMouseCapture();
			}
		}

		public void HandleKeyPress(KeyEventArgs e)
		{
			// Modifiers must match exactly, so Ctrl+Alt+Z does nothing here. Ctrl+Shift+Z and
			// Ctrl+Y both redo, and Add and Subtract are the numeric keypad keys.
			switch (e.Key)
			{
				case Key.Z:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
					{
						history.Undo();
						break;
					}
					if (e.KeyboardDevice.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift))
					{
						history.Redo();
					}
					break;
				case Key.Y:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
					{
						history.Redo();
					}
					break;
				case Key.D0:
				case Key.NumPad0:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
					{
						ResetZoom(true);
					}
					break;
				case Key.Add:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
					{
						ZoomImage(1);
					}
					break;
				case Key.Subtract:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
					{
						ZoomImage(-1);
					}
					break;
				case Key.C:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
					{
						CopyImage();
					}
					break;
				case Key.V:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
					{
						PasteImage();
					}
					break;
				default:
					break;
			}

			// Every key also reaches the entities controller. If it reports the key as handled,
			// Delete does not remove the active entity.
			if (entitiesCtrl.HandleKeyPress(e))
			{
				return;
			}

			if (e.Key == Key.Delete)
			{
				RemoveActiveEntity();
			}
		}

		public void HandleKeyRelease(KeyEventArgs e)
		{
			entitiesCtrl.HandleKeyRelease(e);
		}

		public void CheckCurrentState(object sender, MouseEventArgs e)
		{
			CheckCurrentState();
		}

		private void CheckCurrentState()
		{
			// A non-serialisable active entity only updates the draft. Otherwise the serialisable
			// entities and the draft flag are sent to history.
			if (ActiveEntity != null && !ActiveEntity.IsSerialisable)
			{
				UpdateDraft();
				return;
			}

			StateChanged(entitiesCtrl.SerializableEntities, entitiesCtrl.HasDraft);
		}

		private void RecalculateCoordinates()
		{
			RecalculateCoordinates(new Point(), 1.0, 1.0);
		}

		private void RecalculateCoordinates(Point offset)
		{
			RecalculateCoordinates(offset, 1.0, 1.0);
		}

		/// <summary>
		/// Every coordinate change ends with AdjustPosition and a state check, so zoom, crop, scale
		/// and expand all reach history.
		/// </summary>
		private void RecalculateCoordinates(Point offset, double scaleX, double scaleY)
		{
			entitiesCtrl.RecalculateCoordinates(offset.X, offset.Y, scaleX, scaleY);
			AdjustPosition();
			CheckCurrentState();
		}

		public void SetSize(double width, double height)
		{
			canvasCtrl.SetSize(width, height, false);
			// Invoking on the current dispatcher at Render priority lets queued higher-priority
			// work run before AdjustPosition reads the canvas position.
			System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() => {
				AdjustPosition();
			}, System.Windows.Threading.DispatcherPriority.Render);
		}

		public void AdjustPosition()
		{
			// Avoid the border creeping issue
			var position = canvasCtrl.GetAbsolutePosition();
			// Truncate minus the value gives the negative fractional part. For example, X = 10.4
			// gives left = -0.4 and X = -3.7 gives 0.7, both snapping the canvas to a whole pixel.
			double left = System.Math.Truncate(position.X) - position.X;
			double top = System.Math.Truncate(position.Y) - position.Y;

			canvasCtrl.AdjustPosition(left, top);
			// Once the canvas has moved, the crop cover is fitted to the current area and the
			// overlay follows the canvas position.
			entitiesCtrl.AdjustCropCover(AreaSize);
			overlayCtrl.AdjustPosition(canvasCtrl.CanvasPosition);
		}

		public void LoadImage(string path)
		{
			// RelativeOrAbsolute accepts both relative and absolute paths.
			var source = new BitmapImage(new System.Uri(path, System.UriKind.RelativeOrAbsolute));
			LoadImage(source);
		}

		public void LoadImage(BitmapSource source)
		{
			if (source == null)
			{
				return;
			}

			var size = imageCtrl.LoadImage(source);
			// Nothing changes if the image controller returns no size. Otherwise the canvas is
			// resized, the zoom is set for the current DPI, the state is checked, and history is
			// cleared after that check.
			if (size.HasValue)
			{
				SetSize(size.Value.Width, size.Value.Height);
				UpdateDefaultZoom(DpiConverter.actualDpi);
				CheckCurrentState();
				history.Clear();
			}
		}

		public void AddImage(string path)
		{
			var source = new BitmapImage(new System.Uri(path, System.UriKind.RelativeOrAbsolute));
			// Images added from a path are centered; the BitmapSource-only overload does not
			// center them.
			AddImage(source, true);
		}

		public void AddImage(BitmapSource source)
		{
			AddImage(source, false);
		}

		public void AddImage(BitmapSource source, bool center)
		{
			ClearSelection();
			var shapes = entitiesCtrl.AddFloatingImage(source, AreaSize, center);
			// Floating images go to the bottom, so shapes already drawn stay above them.
			canvasCtrl.AddShapesToBottom(shapes);
		}

		public GlobalState GetState()
		{
			return imageCtrl.GetState();
		}

		public void LoadState(GlobalState state)
		{
			imageCtrl.LoadState(state);
		}

		public BitmapSource GetBitmapData()
		{
			// The selection is cleared first so that the bitmap is taken with no selection shapes
			// on the canvas.
			ClearSelection();
			return canvasCtrl.GetBitmapData();
		}

		public BitmapSource GetTrimmedBitmapData()
		{
			var data = GetBitmapData();
			// The bitmap is trimmed to the total rect the entities controller reports for a null
			// entity.
			var totalRect = entitiesCtrl.GetTotalRect(null);
			return imageCtrl.TrimBitmapData(data, totalRect);
		}

		public void CropImage(int x, int y, int width, int height)
		{
			var rect = new System.Windows.Rect(x, y, width, height);
			// The offset from CropCanvas shifts every entity into the cropped area's coordinates,
			// and the crop cover is sized to the crop rect.
			var offset = imageCtrl.CropCanvas(rect);
			AddCropCover(rect.Size);
			RecalculateCoordinates(offset);
			DrawingCropped?.Invoke();
		}

		public void ScaleImage(double width, double height, bool keepAR)
		{
			imageCtrl.Scale(width, height, out double xRatio, out double yRatio, keepAR);

			// On scale, the crop cover is resized only if one already exists. Entities are then
			// scaled by the returned ratios with a zero offset.
			if (entitiesCtrl.CropCoverExists())
			{
				AddCropCover(new Size(width, height));
			}

			RecalculateCoordinates(new Point(), xRatio, yRatio);
			DrawingScaled?.Invoke();
		}

		private void AddCropCover(Size size)
		{
			var cropCoverShapes = entitiesCtrl.AddCropCover(this, size);
			// With no new cover shapes returned, the existing cover shapes are raised to the top
			// instead.
			if (cropCoverShapes == null)
			{
				var shapesToMove = entitiesCtrl.GetCropCoverShapes();
				canvasCtrl.MoveShapesToTop(shapesToMove);
				return;
			}

			canvasCtrl.AddShapes(cropCoverShapes);
		}

		public void EnterCropMode()
		{
			// Entering twice does nothing. The zoom is fitted to the viewport first, and the
			// overlay is built in the dispatcher call so that it reads the canvas position under
			// that zoom.
			if (overlayCtrl.IsCropMode())
			{
				return;
			}

			ClearSelection();
			ResetZoom(false);
			System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
			{
				var crop = new Crop(this, canvasCtrl.CanvasPosition);
				overlayCtrl.Show(crop);
			}, System.Windows.Threading.DispatcherPriority.Render);
		}

		public void LeaveCropMode()
		{
			if (overlayCtrl.IsCropMode())
			{
				overlayCtrl.Hide();
				System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
				{
					ResetZoom(false);
				}, System.Windows.Threading.DispatcherPriority.Render);
			}
		}

		public void EnterScaleMode()
		{
			if (overlayCtrl.IsScaleMode())
			{
				return;
			}

			ClearSelection();
			ResetZoom(false);
			System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() => {
				var scale = new Scale(this, canvasCtrl.CanvasPosition);
				overlayCtrl.Show(scale);
				// The canvas is hidden while the scale overlay is shown, and LeaveScaleMode makes
				// it visible again.
				canvasCtrl.SetCanvasVisibility(false);
			}, System.Windows.Threading.DispatcherPriority.Render);
		}

		public void LeaveScaleMode()
		{
			if (overlayCtrl.IsScaleMode())
			{
				overlayCtrl.Hide();
				canvasCtrl.SetCanvasVisibility(true);
				System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() => {
					ResetZoom(false);
				}, System.Windows.Threading.DispatcherPriority.Render);
			}
		}

		public void EntityHasMoved(IDrawingEntity entity, System.Windows.Rect rect)
		{
			entityHasMoved = true;
			// Besides expanding the canvas, this arms entityHasMoved for the next ClearSelection.
			RecalculateSize(entity, rect);
		}

		private void RecalculateSize(IDrawingEntity entity, System.Windows.Rect rect)
		{
			// Do not resize the canvas in video mode
			if (VideoMode)
			{
				return;
			}

			// ExpandCanvas gets both the moved rect and the total rect, and returns the offset by
			// which entities must shift.
			var totalRect = entitiesCtrl.GetTotalRect(entity);
			var offset = imageCtrl.ExpandCanvas(rect, totalRect);
			entitiesCtrl.AdjustCropCover(AreaSize);

			RecalculateCoordinates(offset);
		}

		public void RotateLeft()
		{
			ClearSelection();
			// The canvas move returned by the rotation is passed on so that entities follow the
			// rotated image.
			var canvasMove = imageCtrl.RotateLeft();
			entitiesCtrl.RotateLeft(canvasMove);

			AdjustPosition();
			canvasCtrl.ScrollToCenter();
			CheckCurrentState();
		}

		public void RotateRight()
		{
			ClearSelection();
			var canvasMove = imageCtrl.RotateRight();
			entitiesCtrl.RotateRight(canvasMove);

			AdjustPosition();
			canvasCtrl.ScrollToCenter();
			CheckCurrentState();
		}

		public void UpdateDefaultZoom(double dpi)
		{
			stateCtrl.UpdateDefaultZoom(dpi);
			// Passing null leaves the zoom choice to the canvas controller after the default zoom
			// is updated.
			canvasCtrl.ApplyZoomLevel(null);
		}

		public void ZoomImage(double delta)
		{
			if (overlayCtrl.IsCropMode() || overlayCtrl.IsScaleMode())
			{
				return;
			}

			// limitate value to 1 or -1
			int value = (int)(delta / System.Math.Abs(delta));
			canvasCtrl.Zoom(value);
			RecalculateCoordinates();
		}

		public void ResetZoom(bool fullSize)
		{
			if (fullSize)
			{
				canvasCtrl.ResetZoom();
			}
			else
			{
				FillViewPort();
			}
			RecalculateCoordinates();
		}

		private void FillViewPort()
		{
			var viewportSize = canvasCtrl.ViewportSize;
			// For example, a 800x600 viewport and a 1600x900 area give ratios 0.5 and 0.667, so
			// zoom 0.5 is applied. An area that already fits gets its zoom reset instead of being
			// enlarged.
			double ratioX = viewportSize.Width / AreaSize.Width;
			double ratioY = viewportSize.Height / AreaSize.Height;

			var zoom = System.Math.Min(ratioX, ratioY);
			if (zoom < 1.0)
			{
				canvasCtrl.ApplyZoomLevel(zoom);
				// ResetZoom also recalculates after FillViewPort, so this path recalculates twice.
				RecalculateCoordinates();
			}
			else
			{
				canvasCtrl.ResetZoom();
			}
		}

		private void CopyImage()
		{
			// Copies only the region covered by entities, with the selection cleared.
			var imageSource = GetTrimmedBitmapData();
			ClipboardHelper.PutImage(imageSource);
		}

		private void PasteImage()
		{
			// The selection is cleared even when the clipboard holds no image.
			ClearSelection();
			var source = ClipboardHelper.GetImage();
			if (source != null)
			{
				AddImage(source, true);
			}
		}
	}
}
