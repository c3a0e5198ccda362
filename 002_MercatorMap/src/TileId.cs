/*
 * An integer tile coordinate made by flooring a fractional position. Canonicalize wraps X into [0,
 * maxCoord) so tiles repeat horizontally; Y is left unchanged.
 */
using System;
using System.Windows;

namespace MercatorMap
{
	public struct TileId
	{
		public int X;
		public int Y;

		public TileId(Vector position)
			: this()
		{
			this.X = (int)Math.Floor(position.X);
			this.Y = (int)Math.Floor(position.Y);
		}

		public void Canonicalize(int maxCoord)
		{
			if (X < 0)
			{
				// Example: -1 with maxCoord 4 gives -1 % 4 = -1, and adding 4 gives 3.
				this.X %= maxCoord;

				if (X < 0)
				{
					this.X += maxCoord;
				}
			}
			else if (X >= maxCoord)
			{
				this.X %= maxCoord;
			}
		}
	}
}
