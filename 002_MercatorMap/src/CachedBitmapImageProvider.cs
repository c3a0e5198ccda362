/*
 * Loads map tile images over HTTP and keeps them in a shared, size-bounded list ordered from least
 * to most recently used. Each request builds a GetBitmapImageAsyncResult, whose Begin either
 * finishes at once from the list or attaches to a CachedBitmapImage that is still downloading or
 * newly started. CachedBitmapImage streams the response into memory on task-pool threads, decodes
 * and freezes the image, then raises DownloadCompleted, which signals the request's wait handle
 * and callback. The synchronous GetBitmapImage and TryGetBitmapImage are Begin followed by a
 * blocking End.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace MercatorMap {
public class CachedBitmapImageProvider : ICachedBitmapImageProvider {
	/// <summary>
	/// Shared by every request from this provider; the last element is the most recently used
	/// entry.
	/// </summary>
	private List<CachedBitmapImage>	bitmapImageCache = new List<CachedBitmapImage>();

	public CachedBitmapImageProvider(int cacheSize) {
		CacheSize = cacheSize;
	}

	public BitmapImage GetBitmapImage(Uri requestUri, int tileSize, BitmapImageProviderCacheLevel cacheLevel, CancellationToken cancelToken) {
		var getBitmapImage = BeginGetBitmapImage(requestUri, tileSize, cacheLevel, cancelToken, null, null);
		return EndGetBitmapImage(getBitmapImage);
	}

	public bool TryGetBitmapImage(Uri requestUri, int tileSize, BitmapImageProviderCacheLevel cacheLevel, CancellationToken cancelToken, out BitmapImage bitmapImage) {
		var getBitmapImage = BeginGetBitmapImage(requestUri, tileSize, cacheLevel, cancelToken, null, null);
		return TryEndGetBitmapImage(out bitmapImage, getBitmapImage);
	}

	public IAsyncResult BeginGetBitmapImage(Uri requestUri, int tileSize, BitmapImageProviderCacheLevel cacheLevel, CancellationToken cancelToken, AsyncCallback callback, object state) {
		var asyncResult = new GetBitmapImageAsyncResult(requestUri, tileSize, cacheLevel, cancelToken, callback, state, CacheSize, bitmapImageCache);
		asyncResult.Begin();
		return asyncResult;
	}

	public BitmapImage EndGetBitmapImage(IAsyncResult asyncResult) {
		var getBitmapImageAsyncResult = (GetBitmapImageAsyncResult)asyncResult;
		return getBitmapImageAsyncResult.End();
	}

	public bool TryEndGetBitmapImage(out BitmapImage bitmapImage, IAsyncResult asyncResult) {
		var getBitmapImageAsyncResult = (GetBitmapImageAsyncResult)asyncResult;
		return getBitmapImageAsyncResult.TryEnd(out bitmapImage);
	}

	public int CacheSize { get; private set; }

	/// <summary>
	/// One request: completes synchronously from the list, or later from a download's
	/// DownloadCompleted event. End and TryEnd block on the wait handle until either path has set
	/// it.
	/// </summary>
	private class GetBitmapImageAsyncResult : IAsyncResult {
		private readonly Uri requestUri;
		private readonly int tileSize;
		private readonly BitmapImageProviderCacheLevel cacheLevel;
		private readonly CancellationToken cancelToken;
		private readonly AsyncCallback callback;
		private int cacheSize;
		private readonly List<CachedBitmapImage> bitmapImageCache;
		private ManualResetEvent asyncWaitHandle = new ManualResetEvent(false);
		private CachedBitmapImage result;
		private Exception exception;

		public GetBitmapImageAsyncResult(Uri requestUri, int tileSize, BitmapImageProviderCacheLevel cacheLevel, CancellationToken cancelToken, AsyncCallback callback, object state, int cacheSize, List<CachedBitmapImage> bitmapImageCache) {
			this.requestUri = requestUri;
			this.tileSize = tileSize;
			this.cacheLevel = cacheLevel;
			this.cancelToken = cancelToken;
			this.callback = callback;
			AsyncState = state;
			this.cacheSize = cacheSize;
			this.bitmapImageCache = bitmapImageCache;
		}

		public object AsyncState { get; private set; }

		public WaitHandle AsyncWaitHandle { get { return asyncWaitHandle; } }

		public bool CompletedSynchronously { get; private set; }

		/// <summary>
		/// A zero timeout polls the event without blocking.
		/// </summary>
		public bool IsCompleted { get { return asyncWaitHandle.WaitOne(0, false); } }

		public void Begin() {
			try {
				// Every request, on whatever thread, shares bitmapImageCache, so it is read and changed
				// under its lock only.
				lock (bitmapImageCache) {
					var cacheIndex = bitmapImageCache.FindIndex(b => b.RequestUri == requestUri);
					if (cacheIndex == -1) {
						// With CacheOnly, an entry that is missing or still downloading fails with
						// CacheEntryNotFound instead of starting network work.
						if (cacheLevel == BitmapImageProviderCacheLevel.CacheOnly)
							exception = new WebException("Cache entry not found, and cacheLevel is set to CacheOnly.", WebExceptionStatus.CacheEntryNotFound);
						else {
							StartDownload();
							return;
						}
					}
					else {
						// A hit becomes the most recently used entry, whether or not it succeeded.
						cacheIndex = MoveToEndOfCache(cacheIndex);
						result = bitmapImageCache[cacheIndex];
						// This is the same lock RaiseDownloadCompleted takes on the entry, so the
						// entry either is already finished here or its handler snapshot will
						// include this subscription.
						lock (result) {
							if (result.IsDownloading) {
								if (cacheLevel == BitmapImageProviderCacheLevel.CacheOnly)
									exception = new WebException("Cache entry not found, and cacheLevel is set to CacheOnly.", WebExceptionStatus.CacheEntryNotFound);
								else {
									result.DownloadCompleted += DownloadCompleted;
									return;
								}
							}
							else if (result.Exception != null) {
								var webException = result.Exception as WebException;
								if (webException != null && webException.Status == WebExceptionStatus.ProtocolError) {
									var httpWebResponse = webException.Response as HttpWebResponse;
									// A 403 or 404 is kept as a final answer and returned from the
									// list; any other stored failure is retried by dropping the
									// entry and downloading again, except under CacheOnly.
									if (httpWebResponse != null && (httpWebResponse.StatusCode == HttpStatusCode.Forbidden || httpWebResponse.StatusCode == HttpStatusCode.NotFound))
										exception = result.Exception;
								}
								if (exception == null) {
									if (cacheLevel == BitmapImageProviderCacheLevel.CacheOnly)
										exception = result.Exception;
									else {
										bitmapImageCache.Remove(result);
										result = null;
										StartDownload();
										return;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex) {
				exception = ex;
			}
			// Reached only when no download is awaited: a hit, a miss under CacheOnly, or an
			// exception thrown in Begin.
			CompletedSynchronously = true;
			asyncWaitHandle.Set();
			if (callback != null)
				callback(this);
		}

		/// <summary>
		/// Runs under the list lock; the new entry goes to the end as most recent, and the handler
		/// is attached before BeginDownload so a fast completion is not missed.
		/// </summary>
		private void StartDownload() {
			result = new CachedBitmapImage(requestUri, tileSize, cancelToken);
			bitmapImageCache.Add(result);
			RemoveOldItemsFromCache();
			result.DownloadCompleted += DownloadCompleted;
			result.BeginDownload();
		}

		/// <summary>
		/// Runs on the thread that finished the download, so CompletedSynchronously stays false on
		/// this path.
		/// </summary>
		private void DownloadCompleted(object sender, EventArgs e) {
			result.DownloadCompleted -= DownloadCompleted;
			exception = result.Exception;
			asyncWaitHandle.Set();
			if (callback != null)
				callback(this);
		}

		public BitmapImage End() {
			asyncWaitHandle.WaitOne();
			if (exception != null)
				throw exception;
			return result.BitmapImage;
		}

		public bool TryEnd(out BitmapImage bitmapImage) {
			asyncWaitHandle.WaitOne();
			// Result is null after a CacheOnly miss with no entry, so bitmapImage is null and
			// false is returned.
			bitmapImage = result != null ? result.BitmapImage : null;
			return exception == null;
		}

		/// <summary>
		/// Returns the entry's new index. For example, with five entries, index 1 is moved to the
		/// end and 4 is returned.
		/// </summary>
		private int MoveToEndOfCache(int cacheIndex) {
			var lastIndex = bitmapImageCache.Count - 1; //like this because we don't want to recalc Count every time
			if (cacheIndex == lastIndex)
				return cacheIndex;
			var value = bitmapImageCache[cacheIndex];
			bitmapImageCache.RemoveAt(cacheIndex);
			bitmapImageCache.Add(value);
			return lastIndex;
		}

		/// <summary>
		/// Walks from the front, least recent first, removing only finished entries. With cacheSize
		/// 3 and 5 entries, the first two finished entries go; entries still downloading are
		/// skipped, so the list can stay above cacheSize.
		/// </summary>
		private void RemoveOldItemsFromCache() {
			var nbItemsToRemove = bitmapImageCache.Count - cacheSize;
			if (nbItemsToRemove <= 0)
				return;
			bitmapImageCache.RemoveAll(item => {
				var shouldRemove = (nbItemsToRemove > 0) && !item.IsDownloading;
				if (shouldRemove)
					--nbItemsToRemove;
				return shouldRemove;
			});
		}
	}

	/// <summary>
	/// One download and its outcome. It counts as downloading until exactly one of BitmapImage or
	/// Exception is set.
	/// </summary>
	private class CachedBitmapImage {
		private const int	bufferSize = 1024;
		public readonly Uri						RequestUri;
		public readonly int						TileSize;
		private EventHandler					downloadCompleted;
		private readonly CancellationToken		cancelToken;
		private byte[]							buffer = new byte[bufferSize];
		private RegisteredWaitHandle			cancelRegisteredWaitHandle;
		private WebRequest						webRequest;
		private WebResponse						webResponse;
		private Stream							webStream;
		private MemoryStream					memoryStream;

		public CachedBitmapImage(Uri requestUri, int tileSize, CancellationToken cancelToken) {
			RequestUri = requestUri;
			TileSize = tileSize;
			this.cancelToken = cancelToken;
		}

		/// <summary>
		/// Lock-free add and remove: the combined delegate is stored only if the field still holds
		/// the value it was built from, and the loop retries otherwise.
		/// </summary>
		public event EventHandler DownloadCompleted {
			add {
				var initialHandler = downloadCompleted;
				var newHandler = initialHandler;
				do {
					initialHandler = newHandler;
					var desiredValue = (EventHandler)Delegate.Combine(initialHandler, value);
					newHandler = Interlocked.CompareExchange(ref downloadCompleted, desiredValue, initialHandler);
				} while (initialHandler != newHandler);
			}
			remove {
				var initialHandler = downloadCompleted;
				var newHandler = initialHandler;
				do {
					initialHandler = newHandler;
					var desiredValue = (EventHandler)Delegate.Remove(initialHandler, value);
					newHandler = Interlocked.CompareExchange(ref downloadCompleted, desiredValue, initialHandler);
				} while (initialHandler != newHandler);
			}
		}

		public BitmapImage BitmapImage { get; private set; }

		public Exception Exception { get; private set; }

		public bool IsDownloading { get { return BitmapImage == null && Exception == null; } }

		/// <summary>
		/// Every step below is attached to the outer task, so a fault anywhere in the chain faults
		/// that task and reaches OnException. The catch handles a failure to start the task at all.
		/// </summary>
		public void BeginDownload() {
			try {
				Task.Factory.StartNew(() => {
					webRequest = WebRequest.Create(RequestUri);
					// Cancelling the token aborts the request; the registration is dropped in
					// Cleanup.
					cancelRegisteredWaitHandle = ThreadPool.RegisterWaitForSingleObject(cancelToken.WaitHandle, OnCancelRequested, null, -1, true);
					Task.Factory.FromAsync<WebResponse>(webRequest.BeginGetResponse, webRequest.EndGetResponse, null, TaskCreationOptions.AttachedToParent).ContinueWith(GetResponseStream, TaskContinuationOptions.AttachedToParent | TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled);
				}).ContinueWith(OnException, TaskContinuationOptions.OnlyOnFaulted);
			}
			catch (Exception error) {
				RaiseDownloadCompleted(null, error);
			}
		}

		private void GetResponseStream(Task<WebResponse> previousTask) {
			webResponse = previousTask.Result;
			webStream = webResponse.GetResponseStream();
			memoryStream = new MemoryStream();
			ReadWebStreamChunk();
		}

		/// <summary>
		/// One read is in flight at a time, so the single buffer is reused for each chunk.
		/// </summary>
		private void ReadWebStreamChunk() {
			Task<int>.Factory.FromAsync(webStream.BeginRead, webStream.EndRead, buffer, 0, bufferSize, null, TaskCreationOptions.AttachedToParent)
				.ContinueWith(ContinueReadWebStreamChunk, TaskContinuationOptions.AttachedToParent | TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled);
		}

		private void ContinueReadWebStreamChunk(Task<int> previousTask) {
			// A read of zero bytes marks the end. For example, a 2500-byte body arrives as 1024,
			// 1024 and 452 bytes, then 0.
			var readFinished = previousTask.Result == 0;
			if (readFinished)
				CreateBitmapImage();
			else {
				memoryStream.Write(buffer, 0, previousTask.Result);
				ReadWebStreamChunk();
			}
		}

		private void CreateBitmapImage() {
			var bitmapImage = new BitmapImage();
			bitmapImage.BeginInit();
			// OnLoad decodes everything during EndInit, so the memory stream can be disposed in
			// Cleanup afterwards.
			bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
			// The writes left the position at the end: decoding starts from the first byte.
			memoryStream.Position = 0;
			bitmapImage.StreamSource = memoryStream;
			// Both dimensions are set to TileSize, so every tile decodes as a TileSize square.
			bitmapImage.DecodePixelWidth = TileSize;
			bitmapImage.DecodePixelHeight = TileSize;
			bitmapImage.EndInit();
			// A frozen image can be used on threads other than the one that created it.
			bitmapImage.Freeze();
			RaiseDownloadCompleted(bitmapImage, null);
		}

		private void OnCancelRequested(object state, bool timedOut) {
			webRequest.Abort();
		}

		private void OnException(Task previousTask) {
			// Faults arrive nested through attached tasks; Flatten unwraps them to the first real
			// exception.
			var exception = previousTask.Exception.Flatten().InnerException;
			RaiseDownloadCompleted(null, exception);
		}

		private void RaiseDownloadCompleted(BitmapImage bitmapImage, Exception exception) {
			Cleanup();
			EventHandler handlers;
			// State and the handler snapshot are set together under the lock that Begin takes;
			// handlers are called outside it.
			lock (this) {
				BitmapImage = bitmapImage;
				Exception = exception;
				handlers = downloadCompleted;
			}
			if (handlers != null)
				handlers(this, EventArgs.Empty);
		}

		/// <summary>
		/// Unregistering first keeps a later cancellation from aborting a request that is already
		/// finished.
		/// </summary>
		private void Cleanup() {
			if (cancelRegisteredWaitHandle != null)
				cancelRegisteredWaitHandle.Unregister(null);
			if (memoryStream != null) {
				memoryStream.Dispose();
				memoryStream = null;
			}
			if (webStream != null) {
				webStream.Dispose();
				webStream = null;
			}
			if (webResponse != null) {
				webResponse.Dispose();
				webResponse = null;
			}
		}
	}
}
}
