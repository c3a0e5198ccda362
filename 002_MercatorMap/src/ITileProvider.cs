/*
 * Builds the visual element for one tile at a zoom level and pixel size.
 */
using System.Windows;

namespace MercatorMap
{
	public interface ITileProvider
	{
		UIElement CreateTile(TileId tileId, int zoomLevel, int tileSize);
	}
}
