/*
 * Turns each requested tile into a button that is exactly the tile's size and shows the tile's x,
 * y and zoom level.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace MercatorMap
{
	public class DebugTileProvider : ITileProvider
	{
		public UIElement CreateTile(TileId tileId, int zoomLevel, int tileSize)
		{
			var button = new Button {
				Content = String.Format("x={0}, y={1} - z={2}", tileId.X, tileId.Y, zoomLevel),
				Width = tileSize,
				Height = tileSize
			};

			return button;
		}
	}
}
