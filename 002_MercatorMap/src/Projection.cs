/*
 * Converts between world units and degrees for spherical Mercator. X is linear at 360° per unit; Y
 * = ±0.5 corresponds to about ±85.05° latitude.
 */
using System;

namespace MercatorMap
{
	public static class Projection
	{
		public static double PositionXToLongitude(double positionX)
		{
			return positionX * 360.0;
		}

		public static double PositionYToLatitude(double positionY)
		{
			return Math.Atan(Math.Sinh(positionY * 2.0 * Math.PI)) * 180.0 / Math.PI;
		}

		public static double LongitudeToPositionX(double longitude)
		{
			return longitude / 360.0;
		}

		public static double LatitudeToPositionY(double latitude)
		{
			double sin = Math.Sin(latitude * Math.PI / 180.0);
			return Math.Log((1.0 + sin) / (1.0 - sin)) / (4.0 * Math.PI);
		}
	}
}
