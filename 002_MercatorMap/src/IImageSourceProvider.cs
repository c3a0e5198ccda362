/*
 * Exposes a disposable image source and an event announcing that it changed.
 */
using System;
using System.Windows.Media;

namespace MercatorMap
{
	public interface IImageSourceProvider : IDisposable
	{
		ImageSource ImageSource { get; }
		event EventHandler ImageSourceChanged;
	}
}
