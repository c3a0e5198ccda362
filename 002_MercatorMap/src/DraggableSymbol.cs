/*
 * A map symbol that the user can move with the mouse while holding Shift. Its template's
 * PART_Thumb supplies drag events, and each DragDelta moves the symbol's Latitude and Longitude by
 * converting through the enclosing Map's pixel coordinates. Because those properties bind two-way
 * by default, a drag writes the new position back to a bound source.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WpfUtils;

namespace MercatorMap {
	[TemplatePart(Name = "PART_Thumb", Type = typeof(Thumb))]
	public class DraggableSymbol : ContentControl {
		static DraggableSymbol() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DraggableSymbol), new FrameworkPropertyMetadata(typeof(DraggableSymbol)));
		}

		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			// A template with no Thumb named PART_Thumb leaves the symbol without drag handling.
			var thumb = GetTemplateChild("PART_Thumb") as Thumb;
			if (thumb != null) {
				thumb.DragStarted += Thumb_DragStarted;
				thumb.DragDelta += Thumb_DragDelta;
			}
		}

		public static readonly	DependencyProperty	DragEnabledProperty = DependencyProperty.Register("DragEnabled", typeof(bool), typeof(DraggableSymbol), new FrameworkPropertyMetadata(true));

		[Category("Common Properties")]
		public bool DragEnabled { get { return (bool)GetValue(DragEnabledProperty); } set { SetValue(DragEnabledProperty, value); } }

		//attached property Map.Location is not directly accessible in XAML
		//so wrap them in normal dependency properties for easy databinding in XAML
		public static readonly DependencyProperty LongitudeProperty = DependencyProperty.Register("Longitude", typeof(double), typeof(DraggableSymbol), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		/// <summary>
		/// Two-way by default so that drag updates flow back to the bound source.
		/// </summary>
		public static readonly DependencyProperty LatitudeProperty = DependencyProperty.Register("Latitude", typeof(double), typeof(DraggableSymbol), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		[Category("Common Properties")]
		public double Longitude { get { return (double)GetValue(LongitudeProperty); } set { SetValue(LongitudeProperty, value); } }

		[Category("Common Properties")]
		public double Latitude { get { return (double)GetValue(LatitudeProperty); } set { SetValue(LatitudeProperty, value); } }

		private void Thumb_DragStarted(object sender, DragStartedEventArgs e) {
			//cancel the dragging of the symbol unless a shift key is held down
			if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift)) {
				var thumb = (Thumb)sender;
				thumb.CancelDrag();
			}
		}

		/// <summary>
		/// Each delta is relative to the last one, so it is applied to the current position: for
		/// example, pixel (100, 50) with a change of (10, 5) becomes (110, 55), which is then
		/// converted back to a world position.
		/// </summary>
		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e) {
			var thumb = (Thumb)sender;
			var map = DependencyObjectHelper.TryFindParent<Map>(thumb);
			// Outside a Map there is no projection, so the drag changes nothing.
			if (map != null) {
				var sourcePoint = new Position { Latitude = Latitude, Longitude = Longitude };
				var pixelPoint = map.GetPixelPositionFromWorldPosition(sourcePoint);
				pixelPoint.X += e.HorizontalChange;
				pixelPoint.Y += e.VerticalChange;
				var destinationPoint = map.GetWorldPositionFromPixelPosition(pixelPoint);
				Latitude = destinationPoint.Latitude;
				Longitude = destinationPoint.Longitude;
			}
		}
	}
}
