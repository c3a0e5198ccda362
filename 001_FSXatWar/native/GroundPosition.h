#pragma once

// Degrees; heading true, clockwise from north.
struct GroundPosition {
  double latitude = 0.0;
  double longitude = 0.0;
  double heading = 0.0;

  GroundPosition* clone() const { return new GroundPosition(*this); }
};

#ifndef SWIG
// Along the great circle, in nautical miles and degrees.
double distanceNM(double fromLatitude, double fromLongitude, double toLatitude, double toLongitude);
double bearing(double fromLatitude, double fromLongitude, double toLatitude, double toLongitude);
// Where one ends driving distanceNM from a position along its heading.
GroundPosition driven(const GroundPosition& from, double distanceNM);
#endif
