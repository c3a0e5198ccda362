/*
 * A templated map control that keeps a collection of layer elements and shows them through the
 * template's PART_Layers items control. Its view state is a zoom level plus a center position in
 * world units, where the whole world spans one unit and each unit is SizeInPixelsAtZoomLevelZero ×
 * 2^zoom pixels wide. OnApplyTemplate attaches mouse handlers that zoom around the cursor on the
 * wheel, pan on a captured left-button drag, and publish the cursor's world position. The
 * conversion helpers map between pixels on the layers control and world positions; world Y grows
 * upward while pixel Y grows downward.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using WpfUtils;

namespace MercatorMap
{
	/// <summary>
	/// Layers is the XAML content property, so elements declared inside a Map are added to Layers.
	/// </summary>
	[ContentProperty("Layers")]
	[TemplatePart(Name = "PART_Layers", Type = typeof(ItemsControl))]
	public class Map : Control
	{
		private ItemsControl layersControl;

		public static readonly DependencyProperty LayersProperty = DependencyProperty.Register("Layers", typeof(ObservableCollection<UIElement>), typeof(Map));
		/// <summary>
		/// By default the whole world is 256 pixels wide at zoom 0.
		/// </summary>
		public static readonly DependencyProperty SizeInPixelsAtZoomLevelZeroProperty = DependencyProperty.Register("SizeInPixelsAtZoomLevelZero", typeof(int), typeof(Map), new UIPropertyMetadata(256));
		public static readonly DependencyProperty MaxZoomLevelProperty = DependencyProperty.Register("MaxZoomLevel", typeof(int), typeof(Map), new UIPropertyMetadata(20));
		/// <summary>
		/// The default zoom is 1. The property binds two-way by default, so zoom changes from the
		/// wheel flow back to bound sources.
		/// </summary>
		public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register("ZoomLevel", typeof(int), typeof(Map), new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		public static readonly DependencyProperty CenterPositionProperty = DependencyProperty.Register("CenterPosition", typeof(Position), typeof(Map), new FrameworkPropertyMetadata(new Position(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		/// <summary>
		/// Null while the mouse is outside the layers control.
		/// </summary>
		public static readonly DependencyProperty MousePositionProperty = DependencyProperty.Register("MousePosition", typeof(Position?), typeof(Map));

		static Map()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Map), new FrameworkPropertyMetadata(typeof(Map)));
		}

		public Map()
		{
			// The collection is created per instance, because a collection given as the metadata
			// default would be one object shared by every Map.
			Layers = new ObservableCollection<UIElement>();
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// If the template has no PART_Layers, no layers are shown and no mouse handlers are
			// attached.
			layersControl = GetTemplateChild("PART_Layers") as ItemsControl;

			if (layersControl != null)
			{
				// Binds ItemsSource to this control's Layers, so the items control picks up a
				// replaced collection.
				var layerBinding = new System.Windows.Data.Binding("Layers");
				layerBinding.Source = this;
				layersControl.SetBinding(ItemsControl.ItemsSourceProperty, layerBinding);

				layersControl.MouseWheel += Layers_MouseWheel;

				layersControl.MouseLeftButtonDown += Layers_MouseLeftButtonDown;
				layersControl.MouseLeftButtonUp += Layers_MouseLeftButtonUp;
				layersControl.LostMouseCapture += Layers_LostMouseCapture;
				layersControl.MouseMove += Layers_MouseMove;
				layersControl.MouseLeave += Layers_MouseLeave;
			}
		}

		public ObservableCollection<UIElement> Layers
		{
			get { return (ObservableCollection<UIElement>)GetValue(LayersProperty); }
			set { SetValue(LayersProperty, value); }
		}

		public int SizeInPixelsAtZoomLevelZero
		{
			get { return (int)GetValue(SizeInPixelsAtZoomLevelZeroProperty); }
			set { SetValue(SizeInPixelsAtZoomLevelZeroProperty, value); }
		}

		public int MaxZoomLevel
		{
			get { return (int)GetValue(MaxZoomLevelProperty); }
			set { SetValue(MaxZoomLevelProperty, value); }
		}

		public int ZoomLevel
		{
			get { return (int)GetValue(ZoomLevelProperty); }
			set { SetValue(ZoomLevelProperty, value); }
		}

		public Position CenterPosition
		{
			get { return (Position)GetValue(CenterPositionProperty); }
			set { SetValue(CenterPositionProperty, value); }
		}

		public Position? MousePosition
		{
			get { return (Position?)GetValue(MousePositionProperty); }
			private set { SetValue(MousePositionProperty, value); }
		}

		/// <summary>
		/// Each wheel event steps the zoom by exactly one, whatever the size of the delta, and
		/// clamps it to 0..MaxZoomLevel; a zero delta changes nothing.
		/// </summary>
		private void Layers_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			int newZoomLevel = ZoomLevel;

			if (e.Delta > 0)
			{
				newZoomLevel += 1;

				if (newZoomLevel > MaxZoomLevel)
				{
					newZoomLevel = MaxZoomLevel;
				}
			}
			else if (e.Delta < 0)
			{
				newZoomLevel -= 1;

				if (newZoomLevel < 0)
				{
					newZoomLevel = 0;
				}
			}

			if (newZoomLevel != ZoomLevel)
			{
				Vector mousePixelPosition = (Vector)e.GetPosition(layersControl);
				Vector pixelCenterOffset = new Vector(layersControl.ActualWidth, layersControl.ActualHeight) / 2.0;
				// This is the cursor's offset from the center in world units at the old zoom, with
				// Y flipped because world Y points up.
				Vector tileMousePosition = (mousePixelPosition - pixelCenterOffset) / SizeInPixels;
				tileMousePosition.Y = -tileMousePosition.Y;

				Vector oldCenter = new Vector(CenterPosition.X, CenterPosition.Y);
				// The world point under the cursor stays put: the center moves by offset × (1 −
				// 2^(old−new)). Example: at zoom 1 (512 px) the cursor is 100 px right of center,
				// an offset of 0.1953. Zooming in moves the center by 0.0977, which is 100 px at
				// zoom 2. Zooming out instead moves the center away from the cursor by the full
				// offset.
				Vector newCenter = oldCenter + (tileMousePosition - tileMousePosition * ZoomFactor(ZoomLevel - newZoomLevel));

				CenterPosition = new Position {
					X = newCenter.X,
					Y = newCenter.Y
				};

				// ZoomLevel must be assigned last, because the shift above reads the old zoom;
				// assigning it first would make the factor 2^0 and cancel the shift.
				ZoomLevel = newZoomLevel;
			}
		}

		/// <summary>
		/// True only while a left-button drag holds mouse capture on the layers control.
		/// </summary>
		bool isDragging;
		/// <summary>
		/// The last mouse position seen during the drag, updated on each move so every delta is
		/// incremental.
		/// </summary>
		Vector startDraggingMousePosition;

		private void Layers_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A drag starts only if capture succeeds, so moves that leave the control keep
			// panning.
			isDragging = layersControl.CaptureMouse();

			if (isDragging)
			{
				startDraggingMousePosition = (Vector)e.GetPosition(layersControl);
			}
		}

		private void Layers_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (isDragging)
			{
				isDragging = false;
				layersControl.ReleaseMouseCapture();
			}
		}

		/// <summary>
		/// Capture can end without a button-up reaching this control; clearing the flag here stops
		/// panning.
		/// </summary>
		private void Layers_LostMouseCapture(object sender, MouseEventArgs e)
		{
			if (isDragging)
			{
				isDragging = false;
			}
		}

		private void Layers_MouseMove(object sender, MouseEventArgs e)
		{
			Vector mousePosition = (Vector)e.GetPosition(layersControl);

			if (isDragging)
			{
				Vector delta = mousePosition - startDraggingMousePosition;
				// Example: at 512 px per unit, dragging 51.2 px right moves the center X back by
				// 0.1, so the map follows the pointer. Y is added because pixel Y points down.
				Vector tileDelta = delta / SizeInPixels;

				var newCenter = CenterPosition;
				newCenter.X -= tileDelta.X;
				newCenter.Y += tileDelta.Y;
				CenterPosition = newCenter;

				startDraggingMousePosition = mousePosition;
			}

			// This uses the center after any panning above, so MousePosition matches the map as it
			// is now drawn.
			Vector pixelCenterOffset = new Vector(layersControl.ActualWidth, layersControl.ActualHeight) / 2.0;
			Vector tileMousePosition = (mousePosition - pixelCenterOffset) / SizeInPixels;
			tileMousePosition.Y = -tileMousePosition.Y;

			MousePosition = new Position {
				X = CenterPosition.X + tileMousePosition.X,
				Y = CenterPosition.Y + tileMousePosition.Y
			};
		}

		private void Layers_MouseLeave(object sender, MouseEventArgs e)
		{
			MousePosition = null;
		}

		/// <summary>
		/// The inverse of GetPixelPositionFromWorldPosition. Assigning through Position's setters
		/// wraps the result's X and clamps its Y.
		/// </summary>
		public Position GetWorldPositionFromPixelPosition(Point pixelPosition)
		{
			Vector pixelCenterOffset = new Vector(layersControl.ActualWidth, layersControl.ActualHeight) / 2.0; //half of layersControl size
			Vector mousePositionInWorld = ((Vector)pixelPosition - pixelCenterOffset) / SizeInPixels; //mouse position minus half of layers control
			Position result = CenterPosition;
			result.X += mousePositionInWorld.X;
			result.Y -= mousePositionInWorld.Y;
			return result;
		}

		/// <summary>
		/// The center maps to the middle of the layers control; a point 0.1 unit right of it lands
		/// 102.4 px right of the middle at 1024 px per unit.
		/// </summary>
		public Point GetPixelPositionFromWorldPosition(Position worldPosition)
		{
			Vector worldPos = new Vector(worldPosition.X, worldPosition.Y);
			worldPos.X = worldPos.X - CenterPosition.X;
			worldPos.Y = CenterPosition.Y - worldPos.Y;
			Vector pixelCenterOffset = new Vector(layersControl.ActualWidth, layersControl.ActualHeight) / 2.0;
			Vector pos = worldPos * SizeInPixels + pixelCenterOffset;

			return (Point)pos;
		}

		/// <summary>
		/// Pixels per world unit at the current zoom: with the default 256, that is 512 at zoom 1
		/// and 1024 at zoom 2.
		/// </summary>
		public double SizeInPixels
		{
			get { return SizeInPixelsAtZoomLevelZero * ZoomFactor(ZoomLevel); }
		}

		/// <summary>
		/// Takes a double so callers can pass negative zoom differences: ZoomFactor(-1) is 0.5.
		/// </summary>
		public static double ZoomFactor(double zoomLevel)
		{
			return Math.Pow(2, zoomLevel);
		}
	}
}
