#pragma once

struct GroundWaypoint {
  int id = 0;
  double latitude = 0.0;
  double longitude = 0.0;
  double ktsSpeed = 0.0;
};
