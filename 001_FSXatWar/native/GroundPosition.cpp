#include "GroundPosition.h"

#include <algorithm>
#include <cmath>

namespace {
const double earthRadiusNM = 3440.065;
const double pi = 3.14159265358979323846;

double radians(double degrees) { return degrees * pi / 180.0; }
double degrees(double radians) { return radians * 180.0 / pi; }
}

double distanceNM(double fromLatitude, double fromLongitude, double toLatitude, double toLongitude) {
  double sinHalfLatitude = std::sin(radians(toLatitude - fromLatitude) / 2.0);
  double sinHalfLongitude = std::sin(radians(toLongitude - fromLongitude) / 2.0);
  double a = sinHalfLatitude * sinHalfLatitude + std::cos(radians(fromLatitude)) * std::cos(radians(toLatitude)) * sinHalfLongitude * sinHalfLongitude;
  return 2.0 * earthRadiusNM * std::asin(std::sqrt(std::min(1.0, a)));
}

double bearing(double fromLatitude, double fromLongitude, double toLatitude, double toLongitude) {
  double deltaLongitude = radians(toLongitude - fromLongitude);
  double y = std::sin(deltaLongitude) * std::cos(radians(toLatitude));
  double x = std::cos(radians(fromLatitude)) * std::sin(radians(toLatitude)) - std::sin(radians(fromLatitude)) * std::cos(radians(toLatitude)) * std::cos(deltaLongitude);
  return std::fmod(degrees(std::atan2(y, x)) + 360.0, 360.0);
}

GroundPosition driven(const GroundPosition& from, double distanceNM) {
  double angle = distanceNM / earthRadiusNM;
  double latitude = radians(from.latitude);
  double heading = radians(from.heading);
  double toLatitude = std::asin(std::sin(latitude) * std::cos(angle) + std::cos(latitude) * std::sin(angle) * std::cos(heading));
  double deltaLongitude = std::atan2(std::sin(heading) * std::sin(angle) * std::cos(latitude), std::cos(angle) - std::sin(latitude) * std::sin(toLatitude));
  double toLongitude = std::fmod(from.longitude + degrees(deltaLongitude) + 540.0, 360.0) - 180.0;
  return GroundPosition{degrees(toLatitude), toLongitude, from.heading};
}
