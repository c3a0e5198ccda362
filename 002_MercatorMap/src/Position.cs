/*
 * A world coordinate in which the whole map spans one unit centered on zero. Every assignment
 * wraps X into [-0.5, 0.5) and clamps Y to [-0.5, 0.5]. Longitude and Latitude are views of X and
 * Y that convert through Projection.
 */
using System;

namespace MercatorMap
{
	public struct Position
	{
		private double x;
		private double y;

		public double X
		{
			get { return x; }
			set { x = ClampX(value); }
		}

		public double Y
		{
			get { return y; }
			set { y = ClampY(value); }
		}

		public double Longitude
		{
			get { return Projection.PositionXToLongitude(X); }
			set { X = Projection.LongitudeToPositionX(value); }
		}

		public double Latitude
		{
			get { return Projection.PositionYToLatitude(Y); }
			set { Y = Projection.LatitudeToPositionY(value); }
		}

		public static double ClampX(double positionX)
		{
			if (positionX < -0.5)
			{
				// Example: -0.7 gives floor(0.2) + 1 = 1, so the result is 0.3; 0.5 wraps to -0.5
				// the same way.
				double remainder = Math.Floor(-0.5 - positionX) + 1.0;
				positionX += remainder;
			}
			else if (positionX >= 0.5)
			{
				double remainder = Math.Floor(positionX - 0.5) + 1.0;
				positionX -= remainder;
			}

			return positionX;
		}

		public static double ClampY(double positionY)
		{
			if (positionY < -0.5)
			{
				positionY = -0.5;
			}
			else if (positionY > 0.5)
			{
				positionY = 0.5;
			}

			return positionY;
		}
	}
}
