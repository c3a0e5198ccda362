#include "GroundUnit.h"

#include "Battlefield.h"

GroundUnit::GroundUnit(const std::string& aModelName, const GroundPosition& aPosition, double altitude, double pitch, bool onGround, unsigned int airspeed)
    : modelName_(aModelName), altitude(altitude), pitch(pitch), onGround(onGround), airspeed(airspeed), position_(aPosition),
      debugInfo_(GroundUnitDebugInfo{0.0, altitude}) {
}

void GroundUnit::setBattlefield(Battlefield& aBattlefield) {
  if (battlefield == &aBattlefield) {
    return;
  }
  if (battlefield) {
    battlefield->removeUnit(*this);
  }
  battlefield = &aBattlefield;
  aBattlefield.addUnit(shared_from_this());
}

void GroundUnit::setPosition(const GroundPosition& newPosition) {
  position_.set(newPosition);
}

void GroundUnit::addWaypoint(std::shared_ptr<GroundWaypoint> waypoint) {
  waypoints_.add(waypoint);
}

void GroundUnit::removeWaypoint(std::shared_ptr<GroundWaypoint> waypoint) {
  waypoints_.remove(waypoint);
}

std::string GroundUnit::modelName() const {
  return modelName_;
}

ObservableScalar<GroundPosition>& GroundUnit::position() {
  return position_;
}

ObservableVector<std::shared_ptr<GroundWaypoint>>& GroundUnit::waypoints() {
  return waypoints_;
}

ObservableScalar<GroundUnitDebugInfo>& GroundUnit::debugInfo() {
  return debugInfo_;
}

void GroundUnit::move() {
  if (waypoints_.size() == 0) {
    debugInfo_.set(GroundUnitDebugInfo{0.0, altitude});
    return;
  }
  auto waypoint = waypoints_.at(0);
  GroundPosition position = position_.getClone();
  double distance = distanceNM(position.latitude, position.longitude, waypoint->latitude, waypoint->longitude);
  double stepNM = waypoint->ktsSpeed / 3600.0;
  double groundSpeed = waypoint->ktsSpeed;
  if (distance > 0.0) {
    position.heading = bearing(position.latitude, position.longitude, waypoint->latitude, waypoint->longitude);
  }
  if (distance <= stepNM) {
    position.latitude = waypoint->latitude;
    position.longitude = waypoint->longitude;
    groundSpeed = distance * 3600.0;
    waypoints_.remove(waypoint);
  } else {
    position = driven(position, stepNM);
  }
  // The speed first, so that the position's observers read this tick's.
  debugInfo_.set(GroundUnitDebugInfo{groundSpeed, altitude});
  position_.set(position);
}
