/*
 * Places each child centered on its projected longitude and latitude, offset from CenterPosition
 * at TileSize × 2^ZoomLevel pixels per world unit, the same scale Map uses. Changing TileSize,
 * ZoomLevel or CenterPosition re-runs the arrange.
 */
using System.Windows;
using System.Windows.Controls;

namespace MercatorMap
{
	public class SymbolsLayerPanel : Panel
	{
		public static readonly DependencyProperty TileSizeProperty = DependencyProperty.Register("TileSize", typeof(int), typeof(SymbolsLayerPanel), new FrameworkPropertyMetadata(256, FrameworkPropertyMetadataOptions.AffectsArrange));
		public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register("ZoomLevel", typeof(int), typeof(SymbolsLayerPanel), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsArrange));
		public static readonly DependencyProperty CenterPositionProperty = DependencyProperty.Register("CenterPosition", typeof(Position), typeof(SymbolsLayerPanel), new FrameworkPropertyMetadata(new Position(), FrameworkPropertyMetadataOptions.AffectsArrange));
		
		protected override Size MeasureOverride(Size availableSize)
		{
			foreach (UIElement child in this.InternalChildren)
			{
				child.Measure(availableSize);
			}

			return availableSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			Vector centerPixel = (Vector)finalSize / 2.0;

			foreach (UIElement child in this.InternalChildren)
			{
				// Every child must be a SymbolsLayerItem; any other child type throws an
				// InvalidCastException here.
				SymbolsLayerItem item = (SymbolsLayerItem)child;

				// Going through Position's setters wraps X and clamps Y to the world's range.
				Position itemPos = new Position();
				itemPos.Longitude = item.Longitude;
				itemPos.Latitude = item.Latitude;

				// Y is subtracted the other way round because world Y points up and pixel Y points
				// down.
				Vector move = new Vector(itemPos.X - CenterPosition.X, CenterPosition.Y - itemPos.Y);
				move *= Map.ZoomFactor(ZoomLevel);
				// Example: an item 0.1 unit right of center at zoom 2 with TileSize 256 lands
				// 102.4 px right of the panel center.
				move *= TileSize;

				// Subtracting half the desired size centers the item on its point instead of
				// putting its corner there.
				Point p = (Point)(centerPixel + move - (Vector)child.DesiredSize / 2);

				child.Arrange(new Rect(p, child.DesiredSize));
			}

			return finalSize;
		}

		public int TileSize
		{
			get { return (int)GetValue(TileSizeProperty); }
			set { SetValue(TileSizeProperty, value); }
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
	}
}
