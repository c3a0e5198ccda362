/*
 * Turns a tile coordinate and zoom level into the URL string for that tile.
 */
namespace MercatorMap
{
	public interface ITileUrlSource
	{
		string CreateUrl(TileId tileId, int zoomLevel);
	}
}
