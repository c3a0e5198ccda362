/*
 * Tests Position: X wraps into the range from -0.5 up to but not including 0.5, and Y clamps to
 * -0.5 through 0.5. Longitude and latitude convert through X and Y, and the map edge lies near 85
 * degrees.
 */
using MercatorMap;
using Xunit;

namespace MercatorMap.Tests
{
	public class PositionTests
	{
		[Fact]
		public void XWrapsIntoHalfOpenRange()
		{
			// -0.7 wraps up by one to 0.3, and 1.7 wraps down by two to -0.3.
			Assert.Equal(0.3, new Position { X = -0.7 }.X, 12);
			Assert.Equal(-0.3, new Position { X = 1.7 }.X, 12);
			// 0.5 is outside the half-open range and wraps to -0.5.
			Assert.Equal(-0.5, new Position { X = 0.5 }.X, 12);
			Assert.Equal(-0.5, new Position { X = -0.5 }.X, 12);
			Assert.Equal(0.25, new Position { X = 0.25 }.X, 12);
		}

		[Fact]
		public void YClampsToClosedRange()
		{
			Assert.Equal(-0.5, new Position { Y = -3.0 }.Y);
			Assert.Equal(0.5, new Position { Y = 0.7 }.Y);
			Assert.Equal(0.5, new Position { Y = 0.5 }.Y);
			Assert.Equal(-0.2, new Position { Y = -0.2 }.Y);
		}

		[Fact]
		public void LongitudeAndLatitudeRoundTrip()
		{
			var position = new Position { Longitude = -122.31, Latitude = 47.45 };

			Assert.Equal(-122.31, position.Longitude, 9);
			Assert.Equal(47.45, position.Latitude, 9);
			// X is longitude over 360, here about -0.33975.
			Assert.Equal(-122.31 / 360.0, position.X, 12);
			Assert.True(position.Y > 0.0 && position.Y < 0.5);
			// Longitude 190 lies past the antimeridian and comes back as -170.
			Assert.Equal(-170.0, new Position { Longitude = 190.0 }.Longitude, 9);
		}

		[Fact]
		public void EdgeOfTheMapIsAbout85Degrees()
		{
			Assert.Equal(85.0511, Projection.PositionYToLatitude(0.5), 4);
			Assert.Equal(-85.0511, Projection.PositionYToLatitude(-0.5), 4);
			// The poles project to infinity, which Position clamps to the edge.
			Assert.Equal(0.5, new Position { Latitude = 90.0 }.Y);
			Assert.Equal(85.0511, new Position { Latitude = 89.0 }.Latitude, 4);
		}
	}
}
