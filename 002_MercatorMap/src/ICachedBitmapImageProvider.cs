/*
 * Describes fetching a bitmap for a tile URI at a given tile size, with a cache level and a
 * cancellation token. Fetches can be synchronous, try-style, or asynchronous with Begin/End calls.
 */
using System;
using System.Windows.Media.Imaging;
using System.Threading;

namespace MercatorMap
{
	public interface ICachedBitmapImageProvider
	{
		BitmapImage GetBitmapImage(Uri requestUri, int tileSize, BitmapImageProviderCacheLevel cacheLevel, CancellationToken cancelToken);
		bool TryGetBitmapImage(Uri requestUri, int tileSize, BitmapImageProviderCacheLevel cacheLevel, CancellationToken cancelToken, out BitmapImage bitmapImage);

		IAsyncResult BeginGetBitmapImage(Uri requestUri, int tileSize, BitmapImageProviderCacheLevel cacheLevel, CancellationToken cancelToken, AsyncCallback callback, object state);
		BitmapImage EndGetBitmapImage(IAsyncResult asyncResult);
		/// <summary>
		/// Like the other try-style member, it reports success through its bool result and hands
		/// the bitmap back through the out parameter.
		/// </summary>
		bool TryEndGetBitmapImage(out BitmapImage bitmapImage, IAsyncResult asyncResult);
	}

	public enum BitmapImageProviderCacheLevel
	{
		Default = 0,
		CacheOnly = 1
	}
}
