/*
 * Attached properties that record where on a Map a context menu was opened. Setting
 * TrackOpenPosition to true on a ContextMenu adds an Opened handler, which turns the mouse
 * position over the menu's placement target into a world position and stores it in OpenPosition,
 * where menu items can bind to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MercatorMap {
	public static class ContextMenuHelper {
		public static readonly DependencyProperty	TrackOpenPositionProperty = DependencyProperty.RegisterAttached("TrackOpenPosition", typeof(bool), typeof(ContextMenuHelper), new UIPropertyMetadata(false, trackOpenPositionPropertyChanged));
		public static readonly DependencyProperty	OpenPositionProperty = DependencyProperty.RegisterAttached("OpenPosition", typeof(Position), typeof(ContextMenuHelper), new UIPropertyMetadata());

		public static bool GetTrackOpenPosition(DependencyObject obj) {
			return (bool)obj.GetValue(TrackOpenPositionProperty);
		}

		public static void SetTrackOpenPosition(DependencyObject obj, bool value) {
			obj.SetValue(TrackOpenPositionProperty, value);
		}

		/// <summary>
		/// Ignored on anything that is not a ContextMenu; only a change to true adds a handler.
		/// </summary>
		private static void trackOpenPositionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			var contextMenu = sender as ContextMenu;
			if (contextMenu == null)
				return;
			if ((bool)e.NewValue)
				registerContextMenuForOpened(contextMenu);
		}

		public static Position GetOpenPosition(DependencyObject obj) {
			return (Position)obj.GetValue(OpenPositionProperty);
		}

		public static void SetOpenPosition(DependencyObject obj, Position value) {
			obj.SetValue(OpenPositionProperty, value);
		}

		private static void registerContextMenuForOpened(ContextMenu contextMenu) {
			contextMenu.AddHandler(ContextMenu.OpenedEvent, new RoutedEventHandler(contextMenuOpened));
		}

		private static void contextMenuOpened(object sender, RoutedEventArgs e) {
			var contextMenu = (ContextMenu)sender;
			// The placement target is cast to Map, so the menu must be opened on a Map.
			var map = (Map)contextMenu.PlacementTarget;
			// Measured relative to the map, which is the frame GetWorldPositionFromPixelPosition
			// takes.
			var mousePos = Mouse.GetPosition(map);
			var position = map.GetWorldPositionFromPixelPosition(mousePos);
			SetOpenPosition(contextMenu, position);
		}
	}
}
