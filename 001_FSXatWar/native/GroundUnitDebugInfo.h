#pragma once

struct GroundUnitDebugInfo {
  double groundSpeed = 0.0; // knots
  double altitude = 0.0; // feet
};
