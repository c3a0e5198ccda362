#pragma once

#include "GroundPosition.h"
#include "GroundUnitDebugInfo.h"
#include "GroundWaypoint.h"
#include "Observable.h"

#include <memory>
#include <string>

class Battlefield;

// A vehicle that drives along its waypoints, one second of driving each tick of its battlefield.
class GroundUnit : public std::enable_shared_from_this<GroundUnit> {
public:
  GroundUnit(const std::string& aModelName, const GroundPosition& aPosition, double altitude, double pitch, bool onGround, unsigned int airspeed);

  // Joins the battlefield, leaving the previous one.
  void setBattlefield(Battlefield& aBattlefield);
  void setPosition(const GroundPosition& newPosition);
  void addWaypoint(std::shared_ptr<GroundWaypoint> waypoint);
  void removeWaypoint(std::shared_ptr<GroundWaypoint> waypoint);

  std::string modelName() const;
  ObservableScalar<GroundPosition>& position();
  ObservableVector<std::shared_ptr<GroundWaypoint>>& waypoints();
  ObservableScalar<GroundUnitDebugInfo>& debugInfo();

private:
  friend class Battlefield;

  // Drives toward the first waypoint for one second; a waypoint reached is removed.
  void move();

  std::string modelName_;
  double altitude;
  double pitch;
  bool onGround;
  unsigned int airspeed;
  Battlefield* battlefield = nullptr;
  ObservableScalar<GroundPosition> position_;
  ObservableVector<std::shared_ptr<GroundWaypoint>> waypoints_;
  ObservableScalar<GroundUnitDebugInfo> debugInfo_;
};
